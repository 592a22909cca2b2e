// Stand-in for the agent parts of Unity's menu prefab: the rows of the panel over a hovered building while an
// agent is selected (an action icon and the item icons, each icon with its image and highlight).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	static void TargetPanelPrefabs(Menu m) {
		GameObject row = Player.Prefab("Target Panel Row");
		GameObject action = Child(row, "Action", typeof(GridLayoutGroup));
		GameObject items = Child(row, "Items", typeof(GridLayoutGroup));
		TargetPanelRow r = row.AddComponent<TargetPanelRow>();
		r.iconGrid = action.GetComponent<GridLayoutGroup>();
		r.itemGrid = items.GetComponent<GridLayoutGroup>();
		m.targetPanelRowPrefab = row;

		GameObject icon = Player.Prefab("Target Item Icon");
		TargetItemIcon i = icon.AddComponent<TargetItemIcon>();
		i.itemIcon = icon.AddComponent<Image>();
		i.highlightAnimator = icon.AddComponent<HighlightAnimator>();
		Placeholders.Fill(i.highlightAnimator);
		m.targetItemIconPrefab = icon;
	}
}
