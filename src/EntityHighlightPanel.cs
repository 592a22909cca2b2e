using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Names the entity that is highlighted, selected or targeted, with its state below the name, and
/// floats over it on screen. Menu keeps three of these (and debug ones, which refresh every frame)
/// and decides which are shown.
/// </summary>
public class EntityHighlightPanel : MonoBehaviour {
	public Image highlightImage;
	public Text titleText;
	public Text detailText;
	public BehaviorTarget behaviorTarget;
	public bool debug;

	CursorTarget shownTarget = new CursorTarget();

	void Update() {
		if (debug) {
			Refresh();
		}
	}

	void LateUpdate() {
		if (shownTarget.isAssigned && null != shownTarget.gameObject) {
			transform.localPosition = Menu.GetScreenPosition(shownTarget.ArrowTargetPosition() + Vector3.up);
		}
	}

	// An unassigned target hides the panel.
	public void Show(CursorTarget selectedTarget) {
		if (!selectedTarget.isAssigned) {
			Hide();
			return;
		}
		shownTarget.Copy(selectedTarget);
		behaviorTarget = selectedTarget.behaviorTarget;
		gameObject.SetActive(true);
		Refresh();
	}

	public void Hide() {
		shownTarget.Clear();
		behaviorTarget = null;
		gameObject.SetActive(false);
	}

	// The state line (level, speed, inactive) shows only when the target has one.
	public void Refresh() {
		titleText.text = shownTarget.Title();
		string detail = (null != behaviorTarget) ? behaviorTarget.DetailText() : null;
		detailText.text = detail ?? string.Empty;
		detailText.gameObject.SetActive(!string.IsNullOrEmpty(detail));
	}

	public bool IsShowingTarget(CursorTarget target) {
		return gameObject.activeSelf && target.isAssigned && shownTarget.Matches(target.gameObject);
	}

	public bool IsShowingTarget(BehaviorTarget target) {
		return gameObject.activeSelf && null != behaviorTarget && behaviorTarget == target;
	}
}
