using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The build menu (B): what the player can build, by category: buildings, structures, workers and
/// tools, each row with its icon and cost, greyed while locked and highlighted while its unlock alert
/// stands. Picking a row puts it on the cursor.
/// </summary>
public class BuildMenu : MenuCategoryListPanel {
	BuildCategoryType shownCategory = BuildCategoryType.Path;

	public override void Show() {
		ShowCategory(shownCategory);
	}

	// B closes the menu again; as a modal menu it takes the keys while open.
	public override void CheckModalHotkeys() {
		if (c.userInput.gameActionSet.BuildMenu.WasPressed) {
			Hide();
		}
	}

	public void ShowCategory(BuildCategoryType category) {
		if (!IsVisible()) {
			base.Show();
		}
		shownCategory = category;
		ClearCategoryItems();
		foreach (BuildCategoryType t in Enum.GetValues(typeof(BuildCategoryType))) {
			if (ObjectsInCategory(t).Count > 0) {
				ListButton b = GetCategoryItem();
				b.loadedObject = t;
				b.buttonText.text = TextDisplay.GetLabel(t);
			}
		}
		ClearListItems();
		foreach (object obj in ObjectsInCategory(category)) {
			ListItem item = (ListItem)GetListItem();
			item.loadedObject = obj;
			item.buttonText.text = TextDisplay.GetLabel(obj);
			item.iconImage.sprite = Icon(obj);
			item.costGrid.Clear();
			item.costGrid.LoadPlayerCost(Crafting.GetCost(obj));
			item.SetDisabledState(!Research.IsUnlocked(obj));
		}
		UpdateBuildAffordability();
		TestAlerts();
	}

	public override void OnSelectedCategory(ListButton selectedItem) {
		ShowCategory((BuildCategoryType)selectedItem.loadedObject);
	}

	// The pick clears the object's unlock alert.
	public override void OnSelectedItem(ListButton selectedItem) {
		object obj = selectedItem.loadedObject;
		TutorialManager t = GameManager.Instance.tutorialManager;
		if (obj is BuildingType) {
			t.RemoveAlert((BuildingType)obj);
		} else if (obj is StructureType) {
			t.RemoveAlert((StructureType)obj);
		} else if (obj is ItemType) {
			t.RemoveAlert((ItemType)obj);
		}
		Hide();
		c.TrySetCursor(obj);
	}

	public void UpdateBuildAffordability() {
		if (null == listItems) {
			return;
		}
		foreach (ListButton item in listItems) {
			((ListItem)item).costGrid.UpdatePlayerAffordability();
		}
	}

	public void TestAlerts() {
		if (!IsVisible()) {
			return;
		}
		foreach (ListButton b in categoryItems) {
			b.SetSelectionState(HasAlert((BuildCategoryType)b.loadedObject));
		}
		foreach (ListButton b in listItems) {
			b.SetSelectionState(IsAlerted(b.loadedObject));
		}
	}

	public static bool HasAlert(BuildCategoryType category) {
		return ObjectsInCategory(category).Exists(IsAlerted);
	}

	static bool IsAlerted(object obj) {
		return GameManager.Instance.tutorialManager.GetAlertState(obj);
	}

	static Sprite Icon(object obj) {
		if (obj is StructureType) {
			return Data.GetStructureDef((StructureType)obj).icon;
		}
		if (obj is BuildingType) {
			return IconManager.SpriteForBuilding((BuildingType)obj);
		}
		if (obj is ItemType) {
			return IconManager.SpriteForItem((ItemType)obj);
		}
		return null;
	}

	// Enabled objects in enum order: structures as their definitions say.
	public static List<object> ObjectsInCategory(BuildCategoryType category) {
		List<object> objects = new List<object>();
		if (BuildCategoryType.Building == category) {
			foreach (BuildingType t in Enum.GetValues(typeof(BuildingType))) {
				if (BuildingType.None != t && Data.IsBuildingEnabled(t)) {
					objects.Add(t);
				}
			}
		} else if (BuildCategoryType.Worker == category) {
			foreach (ItemType t in Data.Instance.workerItemTypes) {
				if (Item.IsBuildableByPlayer(t)) {
					objects.Add(t);
				}
			}
		} else if (BuildCategoryType.Tools == category) {
			for (CursorTool t = CursorTool.BlockUp; t <= CursorTool.Move; t++) {
				objects.Add(t);
			}
		} else {
			foreach (StructureType t in Enum.GetValues(typeof(StructureType))) {
				ScriptableStructureDef def;
				if (Data.Instance.scriptableStructureDefs.TryGetValue(t, out def) && def.enabled && CategoryForStructure(t, def) == category) {
					objects.Add(t);
				}
			}
		}
		return objects;
	}

	static BuildCategoryType CategoryForStructure(StructureType type, ScriptableStructureDef def) {
		if (def.usesBlockCursor || GroundFillState.None != def.fillState) {
			return BuildCategoryType.Block;
		}
		if (StructureOverlayLayer.Mana == def.overlayLayer) {
			return BuildCategoryType.Mana;
		}
		if (StructureOverlayLayer.Steam == def.overlayLayer) {
			return BuildCategoryType.Power;
		}
		if (StructureType.FarmTile == type || StructureType.TreePlanter == type || StructureType.Dam == type) {
			return BuildCategoryType.Resources;
		}
		if (StructureCategory.Path == def.category) {
			return BuildCategoryType.Path;
		}
		if (StructureCategory.Overlay == def.category) {
			return BuildCategoryType.Logic;
		}
		return BuildCategoryType.Decor;
	}
}
