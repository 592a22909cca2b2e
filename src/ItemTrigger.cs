using UnityEngine;

/// <summary>
/// Trigger placed on the same object as item targets; it looks up the behavior target it belongs to.
/// </summary>
#pragma warning disable 0618
public class ItemTrigger : MonoBehaviour {
	/// <summary>
	/// This may stay null after Awake; the missing target is only logged.
	/// </summary>
	private BehaviorTarget parentTarget;

	// Use this for initialization
	void Awake () {
		//if there is no behavior target here, assume parent (because selection base doesn't seem to work)
		parentTarget = GetComponentInParent<BehaviorTarget> ();
		if (null == parentTarget) {
			Debug.LogError ("No behavior target for item trigger " + base.gameObject.name);
		}
	}
}
#pragma warning restore 0618
