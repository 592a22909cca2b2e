using System;
using UnityEngine.UI;

/// <summary>
/// The build bar at the bottom: what the cursor holds with its cost, a button back to selecting, and
/// one button per build category with something unlocked, which opens the build menu there. A
/// category is highlighted while it holds an object with an unlock alert; isStale asks for the
/// buttons to be made again after an unlock.
/// </summary>
public class BuildActionPanel : MenuListPanel {
	public Text headerText;
	public ActionStatusBar actionStatusBar;
	public StatusBarBounceEffect statusBarBounceEffect;
	public bool isStale;

	// A bar beside the game, not a modal menu.
	public override MenuClassification IsModal() {
		return MenuClassification.OverlayPanel;
	}

	void Update() {
		if (isStale) {
			isStale = false;
			ClearListItems();
			foreach (BuildCategoryType t in Enum.GetValues(typeof(BuildCategoryType))) {
				if (BuildMenu.ObjectsInCategory(t).Exists(Research.IsUnlocked)) {
					ListButton b = GetListItem();
					b.loadedObject = t;
					b.buttonText.text = TextDisplay.GetLabel(t);
				}
			}
			TestAlerts();
		}
	}

	public void SetBuildItem(CursorAction primaryAction) {
		headerText.text = primaryAction.GetHeader();
		if (CustomCursorMode.Select == primaryAction.cursorMode || null == primaryAction.obj || !IsVisible()) {
			actionStatusBar.gameObject.SetActive(false);
		} else if (StructureType.None != primaryAction.structureType) {
			actionStatusBar.LoadStructureCount(primaryAction.structureType, 1);
		} else {
			actionStatusBar.LoadCost(Crafting.GetCost(primaryAction.obj));
		}
	}

	public void OnSelectPressed() { c.RevertToSelect(); }

	public override void OnSelectedItem(ListButton selectedItem) {
		Menu.Instance.buildMenu.ShowCategory((BuildCategoryType)selectedItem.loadedObject);
	}

	public void TestAlerts() {
		if (null == listItems) {
			return;
		}
		foreach (ListButton b in listItems) {
			b.SetSelectionState(BuildMenu.HasAlert((BuildCategoryType)b.loadedObject));
		}
	}

	public void ClearAlerts() {
		if (null == listItems) {
			return;
		}
		foreach (ListButton b in listItems) {
			b.SetSelectionState(false);
		}
	}
}
