using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hotbar: one row per slot of the loaded preset (a HotbarConfigRecord). Pressing a slot or
/// its number key sets the cursor to the slot's object; Shift with the number stores the cursor's
/// object in the slot. Locked objects are greyed.
/// </summary>
public class HotbarPanel : MenuListPanel {
	public Text presetLabel;

	HotbarConfigRecord record;

	// An overlay beside the game, not a modal menu.
	public override MenuClassification IsModal() {
		return MenuClassification.OverlayPanel;
	}

	public void LoadConfigRecord(HotbarConfigRecord hotbarConfigRecord) {
		record = hotbarConfigRecord;
		presetLabel.text = "Hotbar " + record.assignedSlot;
		RefreshAll();
	}

	public void RefreshAll() {
		if (null == record) {
			return;
		}
		while (null == listItems || listItems.Count < Data.MaxHotbarNum) {
			GetListItem();
		}
		for (int i = 0; i < Data.MaxHotbarNum; i++) {
			object obj;
			record.items.TryGetValue(i + 1, out obj);
			ListButton b = listItems[i];
			b.loadedObject = obj;
			b.buttonText.text = (i + 1) + " " + TextDisplay.GetLabel(obj);
			b.buttonText.color = (null == obj || Research.IsUnlocked(obj)) ? Color.white : Color.gray;
		}
	}

	public void ActivateSlot(int index) {
		if (null == record || !record.items.ContainsKey(index + 1)) {
			return;
		}
		object obj = record.items[index + 1];
		c.TrySetCursor(obj);
		// Setting the cursor deselects the hotbar, so the slot is marked after.
		if (obj.Equals(c.primaryAction.obj)) {
			SelectSlot(index);
		}
	}

	public void StoreCursorInSlot(int index) {
		// The select cursor holds nothing to store.
		if (null == record || CustomCursorMode.Select == c.primaryCursorMode || null == c.primaryAction.obj) {
			return;
		}
		record.items[index + 1] = c.primaryAction.obj;
		RefreshAll();
		SelectSlot(index);
	}

	public void DeselectAll() {
		if (null != listItems) {
			foreach (ListButton b in listItems) {
				b.SetSelectionState(false);
			}
		}
	}

	void SelectSlot(int index) {
		base.OnSelectedItem(listItems[index]);
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		ActivateSlot(listItems.IndexOf(selectedItem));
	}
}
