using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of a MenuListPanel: its Button's OnClick hands the row to its panel, as an item or, for a
/// category row, as a category.
/// </summary>
public class ListButton : MonoBehaviour {
	public Text buttonText;
	public HighlightAnimator highlightAnimator;
	public bool isCategoryButton;
	public bool isSelected;
	public object loadedObject;
	public MenuListPanel parentListPanel;

	// Rows made outside a list panel (craft buttons) have no parent panel.
	public virtual void OnClick() {
		if (null == parentListPanel) {
			return;
		}
		if (isCategoryButton) {
			((MenuCategoryListPanel)parentListPanel).OnSelectedCategory(this);
		} else {
			parentListPanel.OnSelectedItem(this);
		}
	}

	public virtual void ReloadDisplay() {
	}

	public void ResetHighlights() {
		highlightAnimator.isHighlighted = false;
		highlightAnimator.highlightProgress = 0f;
	}

	public void SetSelectionState(bool flag) {
		isSelected = flag;
		highlightAnimator.isHighlighted = flag;
	}
}
