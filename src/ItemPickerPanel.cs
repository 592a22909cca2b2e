using System;
using System.Collections.Generic;

/// <summary>
/// A list of options; the one clicked goes to the caller's handler and the list closes. It opens
/// over the menu that asked for it.
/// </summary>
public class ItemPickerPanel : MenuListPanel {
	Action<object> onSelected;

	public override MenuClassification IsModal() {
		return MenuClassification.OverlayPanel;
	}

	public void ShowList(List<object> options, Action<object> onSelected) {
		this.onSelected = onSelected;
		ClearListItems();
		foreach (object option in options) {
			ListButton item = GetListItem();
			item.loadedObject = option;
			item.buttonText.text = TextDisplay.GetLabel(option);
		}
		Show();
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		Hide();
		onSelected(selectedItem.loadedObject);
	}
}
