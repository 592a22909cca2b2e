// Stand-in for Unity's menu and prefab files, continued: the debug and victory panels' contents, and the
// nav debug marker the admin console's `nav` command places on each nav node.
using UnityEngine;

public static partial class Scene {
	static void AdminPanels(Menu m) {
		Label(m.debugPanel.gameObject, "Title", "Debug");
		m.debugPanel.stateText = Label(m.debugPanel.gameObject, "State", "");
		Label(m.victoryPanel.gameObject, "Title", "Victory");
		Button(m.victoryPanel.gameObject, "Continue", m.victoryPanel, "Hide");
	}

	static void AdminPrefabs(PrefabManager m) {
		m.navDataDebugPrefab = Player.Prefab("Nav Debug");
		m.navDataDebugPrefab.AddComponent<NavDebug>().meshRenderer = m.navDataDebugPrefab.AddComponent<MeshRenderer>();
	}
}
