// Stand-in for the terrain purchase panel's part of Unity's menu prefab: the label of its button,
// "Purchase Terrain", by which `press` finds it.
public static partial class Scene {
	static void TerrainPurchasePanelParts(Menu m) {
		m.terrainPurchasePanelPrefab.GetComponent<TerrainPurchasePanel>().buttonText.text = "Purchase Terrain";
	}
}
