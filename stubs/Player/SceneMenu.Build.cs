// Stand-in for Unity's menu prefab, continued: the build bar (header, Select button, cost status bar, category
// buttons) and the build menu (category and item rows, each item with its icon and cost grid), with the cost
// icon they show costs with.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	static void BuildPanels(Menu m) {
		GameObject icon = Player.Prefab("Cost Icon");
		CostIcon costIcon = icon.AddComponent<CostIcon>();
		costIcon.icon = Child(icon, "Icon", typeof(Image)).GetComponent<Image>();
		costIcon.textLabel = Label(icon, "Count", "");
		m.costIconPrefab = icon;

		BuildActionPanel bar = m.buildActionPanel;
		bar.headerText = Label(bar.gameObject, "Header", "");
		Button(bar.gameObject, "Select", bar, "OnSelectPressed");
		GameObject status = Child(bar.gameObject, "Status Bar", typeof(RectTransform), typeof(ActionStatusBar), typeof(StatusBarBounceEffect));
		bar.actionStatusBar = status.GetComponent<ActionStatusBar>();
		bar.actionStatusBar.costGrid = CostGridChild(status);
		bar.actionStatusBar.countText = Label(status, "Count", "");
		bar.statusBarBounceEffect = status.GetComponent<StatusBarBounceEffect>();
		List(bar, RowPrefab<ListButton>("Build Category"));

		BuildMenu menu = m.buildMenu;
		Label(menu.gameObject, "Title", "Build");
		List(menu, BuildItemRow());
		CategoryList(menu, RowPrefab<ListButton>("Build Category"));
		Button(menu.gameObject, "Close", menu, "Hide");
	}

	// A build menu row: its button, label, icon and cost, wired to the row's OnClick.
	static GameObject BuildItemRow() {
		GameObject go = Player.Prefab("Build Item");
		Button b = go.AddComponent<Button>();
		ListItem row = go.AddComponent<ListItem>();
		row.buttonText = Label(go, "Label", "");
		row.iconImage = Child(go, "Icon", typeof(Image)).GetComponent<Image>();
		row.costGrid = CostGridChild(go);
		Wire(b.onClick, row, "OnClick");
		Placeholders.Fill(row);
		return go;
	}

	static CostGrid CostGridChild(GameObject parent) {
		CostGrid grid = Child(parent, "Cost", typeof(CostGrid)).GetComponent<CostGrid>();
		grid.grid = Child(grid.gameObject, "Icons", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
		return grid;
	}
}
