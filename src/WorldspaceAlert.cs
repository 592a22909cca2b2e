using UnityEngine;

// A bubble on the alert canvas that follows an entity in the world.
public class WorldspaceAlert : MonoBehaviour {
	public Transform target;
	public EntityAlertType alertType;
	public CanvasGroup canvasGroup;
	public float alpha = 1f;
	public Vector3 followOffset = Vector3.up;

	bool isHidden;

	void Awake() {
		UpdateVisibility();
	}

	void LateUpdate() {
		UpdateDisplay();
	}

	public void Load(Transform target, EntityAlertType alertType) {
		this.target = target;
		this.alertType = alertType;
		UpdateDisplay();
	}

	// A target behind the camera shows nothing, as does a bubble hidden by the preference.
	public virtual void UpdateDisplay() {
		if (null == target) {
			return;
		}
		Vector3 p = Menu.GetScreenPosition(target.position + followOffset);
		transform.localPosition = new Vector3(p.x, p.y, 0f);
		canvasGroup.alpha = (isHidden || p.z < 0f) ? 0f : alpha;
	}

	public void UpdateVisibility() {
		isHidden = !Preferences.GetBoolValue(Preferences.PrefInterfaceKeyAlertBubbles);
	}
}
