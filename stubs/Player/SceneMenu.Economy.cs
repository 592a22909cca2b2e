// Stand-in for Unity's menu prefab, continued: the research list, the base level panel (placed in the stock
// panel, as it shows with it), the notification panel, and the alert bubbles that follow entities.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	static void EconomyPanels(Menu m) {
		ResearchPanel research = m.researchPanel;
		Label(research.gameObject, "Title", "Research");
		List(research, RowPrefab<ListButton>("Research"));

		BaseLevelPanel level = m.baseLevelPanel;
		level.transform.SetParent(m.inventoryPanel.transform, false);
		level.gameObject.SetActive(true);
		level.levelText = Label(level.gameObject, "Level", "");
		level.houseText = Label(level.gameObject, "Houses", "");
		level.progressText = Label(level.gameObject, "Next Upgrade", "");

		NotificationPanel notice = m.notificationPanel;
		notice.notificationText = Label(notice.gameObject, "Text", "");
		notice.iconImage = Child(notice.gameObject, "Icon", typeof(Image)).GetComponent<Image>();

		m.entityAlertPrefab = Player.Prefab("Entity Alert");
		m.entityAlertPrefab.AddComponent<RectTransform>();
		m.entityAlertPrefab.AddComponent<WorldspaceAlert>().canvasGroup = m.entityAlertPrefab.AddComponent<CanvasGroup>();
		m.happinessAlertPrefab = TemporaryAlertPrefab("Happiness Alert");
		m.temporaryAlertPrefab = TemporaryAlertPrefab("Temporary Alert");
	}

	static GameObject TemporaryAlertPrefab(string name) {
		GameObject go = Player.Prefab(name);
		go.AddComponent<RectTransform>();
		TemporaryAlert alert = go.AddComponent<TemporaryAlert>();
		alert.canvasGroup = go.AddComponent<CanvasGroup>();
		alert.text = Label(go, "Text", "");
		alert.backgroundImage = go.AddComponent<Image>();
		alert.iconImage = Child(go, "Icon", typeof(Image)).GetComponent<Image>();
		return go;
	}
}
