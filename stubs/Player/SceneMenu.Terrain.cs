// Stand-in for the terrain purchase panel's part of Unity's menu prefab: the label of its button, which also
// names the shown panel "Purchase Terrain" for `press`.
public static partial class Scene {
	static void TerrainPurchasePanelParts(Menu m) {
		m.terrainPurchasePanelPrefab.GetComponent<TerrainPurchasePanel>().buttonText.text = "Purchase Terrain";
	}
}
