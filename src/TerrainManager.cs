using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the terrain chunks by chunk coordinate, passes their heights, textures and detail layers
/// to the engine terrain, shows the logic planes, and places a reveal trigger over each missing
/// chunk next to the map so it can be bought.
/// </summary>
public class TerrainManager : MonoBehaviour {

	public static TerrainManager Instance;

	public static int terrainSize = Data.DefaultChunkSize;
	public static bool useTerrainDetails;

	public Dictionary<Coord, TerrainContainer> terrainDictionary;
	public Dictionary<Coord, TerrainRevealTrigger> revealTriggers;
	public int chunksPurchased;
	public bool isGrassEnabled = true;
	public bool logicPlaneState;

	void Awake() {
		Instance = this;
		terrainDictionary = new Dictionary<Coord, TerrainContainer>();
		revealTriggers = new Dictionary<Coord, TerrainRevealTrigger>();
	}

	public static Coord ChunkCoordForPos(GridPos pos) {
		return new Coord(Mathf.FloorToInt((float)pos.x / terrainSize), Mathf.FloorToInt((float)pos.z / terrainSize));
	}

	public TerrainContainer TerrainForCoord(Coord coord) {
		TerrainContainer t;
		terrainDictionary.TryGetValue(coord, out t);
		return t;
	}

	/// <summary>
	/// On an initial load the chunk is only made: its heights come afterwards from the map
	/// generation or the save. Otherwise, as when a chunk is bought, it is generated and joined to
	/// the running game at once: heights, resources, sea water, metadata and new reveal triggers.
	/// </summary>
	public void Create(Coord coord, bool isInitialLoad) {
		TerrainContainer t = new TerrainContainer(coord, terrainSize);
		terrainDictionary[coord] = t;
		if (isInitialLoad) { return; }

		BlockManager bm = BlockManager.Instance;
		t.LoadHeightmapData();
		if (bm.currentBiome != BiomeType.Custom && bm.currentBiome != BiomeType.Empty) {
			for (int x = t.minGridPosCoord.x; x <= t.maxGridPosCoord.x; x++) {
				for (int z = t.minGridPosCoord.z; z <= t.maxGridPosCoord.z; z++) {
					bm.DrawEntityForColumn(x, z);
				}
			}
		}
		t.LoadWaterBlocks();
		bm.CalculateAllMetadataAndMeshes();
		ApplyTerrainModification();
		CreateRevealTriggersForMissingTerrain();
	}

	public void LoadAllHeightmapData() {
		foreach (TerrainContainer t in terrainDictionary.Values) {
			t.LoadHeightmapData();
		}
	}

	/// <summary>
	/// Sends the heights of every chunk changed since the last call to its engine terrain.
	/// </summary>
	public static void ApplyTerrainModification() {
		foreach (TerrainContainer t in Instance.terrainDictionary.Values) {
			if (t.isModified) {
				t.ApplyHeights();
			}
		}
	}

	public void ClearTerrain() {
		foreach (TerrainContainer t in terrainDictionary.Values) {
			t.Destroy();
		}
		terrainDictionary.Clear();
		foreach (TerrainRevealTrigger trigger in revealTriggers.Values) {
			Destroy(trigger.gameObject);
		}
		revealTriggers.Clear();
	}

	/// <summary>
	/// Every missing chunk beside an existing one on the four sides gets one trigger, sized to the
	/// chunk.
	/// </summary>
	public void CreateRevealTriggersForMissingTerrain() {
		List<Coord> missing = new List<Coord>();
		foreach (Coord c in terrainDictionary.Keys) {
			for (int dir = 0; dir < GridData.cardinalMax; dir++) {
				GridPos o = GridPos.OffsetForBlockDir(dir);
				Coord n = new Coord(c.x + o.x, c.z + o.z);
				if (!terrainDictionary.ContainsKey(n) && !revealTriggers.ContainsKey(n) && !missing.Contains(n)) {
					missing.Add(n);
				}
			}
		}
		foreach (Coord n in missing) {
			Vector3 center = new Vector3(n.x * terrainSize + terrainSize * 0.5f - 0.5f, 0f, n.z * terrainSize + terrainSize * 0.5f - 0.5f);
			GameObject g = Instantiate(PrefabManager.Instance.terrainRevealTrigger, center, Quaternion.identity);
			g.name = "Terrain Reveal Trigger " + n;
			g.transform.SetParent(GameManager.Instance.terrainParent, true);
			g.transform.localScale = new Vector3(terrainSize, 1f, terrainSize);
			TerrainRevealTrigger trigger = g.GetComponent<TerrainRevealTrigger>();
			trigger.coord = n;
			revealTriggers[n] = trigger;
		}
	}

	public static void SetLogicPlaneState(bool nowVisible) {
		Instance.logicPlaneState = nowVisible;
		foreach (TerrainContainer t in Instance.terrainDictionary.Values) {
			t.logicPlane.SetActive(nowVisible);
		}
	}

	/// <summary>
	/// Paints the texture layer of the type over the column at pos; a type without a layer leaves
	/// it as it is.
	/// </summary>
	public static void SetTerrainTexture(TerrainTextureType terrainTextureType, GridPos pos) {
		TerrainContainer t = Instance.TerrainForCoord(ChunkCoordForPos(pos));
		if (null == t) { return; }
		TerrainData data = t.terrain.terrainData;
		int layer = (int)terrainTextureType;
		if (layer >= data.alphamapLayers) { return; }
		float[,,] map = new float[1, 1, data.alphamapLayers];
		map[0, 0, layer] = 1f;
		data.SetAlphamaps(pos.x - t.minGridPosCoord.x, pos.z - t.minGridPosCoord.z, map);
	}

	public static void ClearDetailFromLayer(int value, GridPos pos) {
		TerrainContainer t = Instance.TerrainForCoord(ChunkCoordForPos(pos));
		if (null == t || value >= t.terrain.terrainData.detailPrototypes.Length) { return; }
		t.terrain.terrainData.SetDetailLayer(pos.x - t.minGridPosCoord.x, pos.z - t.minGridPosCoord.z, value, new int[1, 1]);
	}

	/// <summary>
	/// Hides the tree at the index on the chunk that holds it. It is shrunk to nothing rather than
	/// removed, so the indices kept by other blocks stay valid. An index below 0 means no tree.
	/// </summary>
	public static void RemoveTreeInstance(TreeInstance treeInstance, int treeInstanceIndex) {
		if (treeInstanceIndex < 0) { return; }
		foreach (TerrainContainer t in Instance.terrainDictionary.Values) {
			TreeInstance[] trees = t.terrain.terrainData.treeInstances;
			if (treeInstanceIndex < trees.Length && trees[treeInstanceIndex].position == treeInstance.position) {
				trees[treeInstanceIndex].widthScale = 0f;
				trees[treeInstanceIndex].heightScale = 0f;
				t.terrain.terrainData.treeInstances = trees;
				return;
			}
		}
	}
}
