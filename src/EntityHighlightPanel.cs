using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Names the entity that is highlighted, selected or targeted. Menu keeps three of these (and
/// debug ones, which refresh every frame) and decides which are shown.
/// </summary>
public class EntityHighlightPanel : MonoBehaviour {
	public Image highlightImage;
	public Text titleText;
	public BehaviorTarget behaviorTarget;
	public bool debug;

	CursorTarget shownTarget = new CursorTarget();

	void Update() {
		if (debug) {
			Refresh();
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

	public void Refresh() {
		titleText.text = shownTarget.Title();
	}

	public bool IsShowingTarget(CursorTarget target) {
		return gameObject.activeSelf && target.isAssigned && shownTarget.Matches(target.gameObject);
	}

	public bool IsShowingTarget(BehaviorTarget target) {
		return gameObject.activeSelf && null != behaviorTarget && behaviorTarget == target;
	}
}
