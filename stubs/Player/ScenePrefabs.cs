// Stand-in for Unity's prefab files: the prefabs PrefabManager hands out. Each of its ~190 fields is a blank
// prefab (Placeholders) unless set here; later changes give the building, agent, structure and item prefabs
// their components here, each with its collider on the object that holds its game component.
using UnityEngine;

public static partial class Scene {
	static GameObject PrefabManagerPrefab() {
		GameObject go = Player.Prefab("Prefab Manager");
		PrefabManager m = go.AddComponent<PrefabManager>();
		m.genericPhysicalItem = PhysicalItemPrefab("Generic Physical Item");
		m.itemPackage = PhysicalItemPrefab("Item Package");
		m.itemBook = PhysicalItemPrefab("Item Book");
		m.itemGrain = PhysicalItemPrefab("Item Grain");
		m.itemPaper = PhysicalItemPrefab("Item Paper");
		m.itemPlank = PhysicalItemPrefab("Item Plank");
		m.itemStone = PhysicalItemPrefab("Item Stone");
		m.itemIronOre = PhysicalItemPrefab("Item Iron Ore");
		m.itemCoal = PhysicalItemPrefab("Item Coal");
		m.itemStoneSlab = PhysicalItemPrefab("Item Stone Slab");
		m.itemWaterBucket = PhysicalItemPrefab("Item Water Bucket");
		m.itemWood = PhysicalItemPrefab("Item Wood");
		m.buildTerrainPreview = Prefab("Build Terrain Preview", typeof(PreviewTile));
		m.movePreviewPrefab = Prefab("Move Preview", typeof(VolumeHighlight));
		m.previewLinePrefab = Prefab("Preview Line", typeof(PreviewLine));
		TerrainPrefabs(m);
		BuildingPrefabs(m);
		LogicPrefabs(m);
		AdminPrefabs(m);
		Placeholders.Fill(m);
		return go;
	}

	// An item shown in the world: PhysicalItemRender puts the item's icon on the renderer of its own object.
	static GameObject PhysicalItemPrefab(string name) {
		GameObject go = Player.Prefab(name);
		go.AddComponent<MeshFilter>();
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material((Shader)null) { name = name };
		go.AddComponent<PhysicalItemRender>().meshRenderer = r;
		return go;
	}
}
