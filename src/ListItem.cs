using UnityEngine.UI;

/// <summary>
/// A list row with an icon and a cost; hovering reports to the panel, and a disabled row can't be
/// pressed.
/// </summary>
public class ListItem : ListButton {
	public CostGrid costGrid;
	public Image iconImage;

	public virtual void OnHover() {
		if (null != parentListPanel) {
			parentListPanel.OnHoverItem(this);
		}
	}

	public virtual void OnHoverOut() {
		if (null != parentListPanel) {
			parentListPanel.OnHoverOutItem(this);
		}
	}

	public void SetDisabledState(bool flag) {
		GetComponent<Button>().interactable = !flag;
	}
}
