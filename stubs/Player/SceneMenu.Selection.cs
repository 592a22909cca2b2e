// Stand-in for the selection parts of Unity's menu prefab: the selection panel with its status groups and grid
// cells, the action buttons (craft buttons, worker buttons, switch, status bars), the player's inventory, the
// filter, item and number panels, and the item prefabs Menu instantiates. A setting cell's Button calls its
// OnClick; the worker buttons are "Add Worker" and "Remove Worker".
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	/// <summary>
	/// Fills the selection side of the menu prefab. The selection panel gets a vertical root
	/// layout, a header, two status group prefabs that differ only in their item layout, and grid
	/// cell prefabs. The action panel gets its button grid and worker section, and the list panels
	/// get row prefabs. The menu gets its craft, inventory, worker, status bar and switch prefabs.
	/// </summary>
	static void SelectionPrefabs(Menu m) {
		SelectionPanel s = m.selectionPanel;
		s.rootLayoutGroup = s.gameObject.AddComponent<VerticalLayoutGroup>();
		s.headerSection = Child(s.gameObject, "Header");
		s.headerText = Label(s.headerSection, "Title", "");
		s.statusGroupPrefab = StatusGroupPrefab("Status Group", typeof(VerticalLayoutGroup));
		s.statusGroupGridPrefab = StatusGroupPrefab("Status Group Grid", typeof(GridLayoutGroup));
		s.triggerTypeGridItemPrefab = GridItemPrefab<TriggerTypeGridItem>("Setting");
		Wire(s.triggerTypeGridItemPrefab.AddComponent<Button>().onClick, s.triggerTypeGridItemPrefab.GetComponent<GridItem>(), "OnClick");
		GameObject slot = GridItemPrefab<InventoryGridItem>("Inventory Slot");
		slot.GetComponent<InventoryGridItem>().countText = Label(slot, "Count", "");
		s.inventoryGridItemPrefab = slot;
		GameObject charge = GridItemPrefab<ChargeProgressItem>("Charge Progress");
		charge.GetComponent<ChargeProgressItem>().fillImage = Child(charge, "Fill", typeof(Image)).GetComponent<Image>();
		charge.GetComponent<ChargeProgressItem>().fillImage.type = Image.Type.Filled;
		s.chargeProgressItemPrefab = charge;

		ActionButtonPanel a = m.actionButtonPanel;
		a.buttonGrid = Child(a.gameObject, "Buttons", typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
		a.workerSection = Child(a.gameObject, "Workers");
		a.workerText = Label(a.workerSection, "Count", "");
		a.workerGrid = Child(a.workerSection, "Places", typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
		a.addWorkerButton = Button(a.workerSection, "Add Worker", a, "OnAddWorkerPressed");
		a.removeWorkerButton = Button(a.workerSection, "Remove Worker", a, "OnRemoveWorkerPressed");

		m.inventoryPanel.inventoryGrid = Child(m.inventoryPanel.gameObject, "Items", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
		List(m.filterConfigPanel, RowPrefab<FilterItem>("Filter Item"));
		List(m.itemFilterPanel, RowPrefab<FilterItem>("Filter Item"));
		List(m.itemPickerPanel, RowPrefab<ListButton>("Option"));
		NumberInputPanel n = m.numberInputPanel;
		n.inputField = Child(n.gameObject, "Input", typeof(InputField)).GetComponent<InputField>();
		n.inputField.textComponent = Label(n.inputField.gameObject, "Text", "");
		Wire(n.inputField.onEndEdit, n, "OnInputSubmit");

		m.craftButtonPrefab = RowPrefab<CraftButton>("Craft Button");
		GameObject item = Prefab("Inventory Item", typeof(PlayerInventoryItem));
		item.GetComponent<PlayerInventoryItem>().countText = Label(item, "Count", "");
		m.playerInventoryItemPrefab = item;
		GameObject header = Player.Prefab("Inventory Header");
		PlayerInventoryHeaderItem h = header.AddComponent<PlayerInventoryHeaderItem>();
		h.labelText = Label(header, "Label", "");
		h.valueText = Label(header, "Value", "");
		m.playerInventoryHeaderItemPrefab = header;
		m.inhabitantGridItemPrefab = Prefab("Worker Place", typeof(InhabitantGridItem));
		m.statusBarItemPrefab = Prefab("Status Bar", typeof(StatusBarItem));
		m.statusBarItemPrefab.GetComponent<StatusBarItem>().fillSprite.type = Image.Type.Filled;
		m.switchControlsButtonPrefab = SwitchButtonPrefab();
	}

	static GameObject StatusGroupPrefab(string name, System.Type layout) {
		GameObject go = Player.Prefab(name);
		StatusGroup g = go.AddComponent<StatusGroup>();
		g.headerSection = Child(go, "Header");
		g.headerText = Label(g.headerSection, "Title", "");
		g.layoutGroup = Child(go, "Items", layout).GetComponent<LayoutGroup>();
		return go;
	}

	// A grid cell: its label and its icon.
	static GameObject GridItemPrefab<T>(string name) where T : GridItem {
		GameObject go = Player.Prefab(name);
		T cell = go.AddComponent<T>();
		cell.buttonText = Label(go, "Label", "");
		cell.iconImage = Child(go, "Icon", typeof(Image)).GetComponent<Image>();
		return go;
	}

	// The switch of a toggle sensor: the Button is the child "Switch", wired to the root's OnButtonPressed.
	static GameObject SwitchButtonPrefab() {
		GameObject go = Player.Prefab("Switch Controls");
		SwitchControlsButton s = go.AddComponent<SwitchControlsButton>();
		s.button = Button(go, "Switch", s, "OnButtonPressed");
		s.buttonImage = s.button.gameObject.AddComponent<Image>();
		// Finds the "Text" label that Button made under the switch's object, the only Text there.
		s.buttonText = s.button.GetComponentInChildren<Text>();
		Placeholders.Fill(s);
		return go;
	}
}
