// Stand-in for the agent parts of Unity's menu prefab: the rows of the panel over a hovered building while an
// agent is selected (an action icon and the item icons, each icon with its image and highlight, and its pointer
// events wired to the icon's hover methods, as the editor did).
using UnityEngine;
using UnityEngine.EventSystems;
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
		EventTrigger trigger = icon.AddComponent<EventTrigger>();
		trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter });
		trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerExit });
		Wire(trigger.triggers[0].callback, i, "OnHover");
		Wire(trigger.triggers[1].callback, i, "OnHoverOut");
		m.targetItemIconPrefab = icon;
	}
}
