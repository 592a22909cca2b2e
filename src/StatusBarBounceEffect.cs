using UnityEngine;

/// <summary>
/// Swells the build status bar for a moment, as when a click can't be paid for.
/// </summary>
public class StatusBarBounceEffect : MonoBehaviour {
	public float duration = 0.3f;
	public float scale = 0.2f;

	float remaining;

	public void Bounce() {
		remaining = duration;
	}

	void Update() {
		if (remaining <= 0f) {
			return;
		}
		remaining = Mathf.Max(0f, remaining - TimeManager.deltaMenuTime);
		float s = 1f + scale * Mathf.Sin(Mathf.PI * remaining / duration);
		transform.localScale = new Vector3(s, s, 1f);
	}
}
