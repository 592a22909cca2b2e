using UnityEngine;

/// <summary>
/// One terrain chunk of terrainSize × terrainSize columns: a Terrain whose heightmap vertices are
/// the column corners, with its TerrainData, collider and logic plane.
/// </summary>
public class TerrainContainer {

	public Coord coord;
	public Coord minGridPosCoord;
	public Coord maxGridPosCoord;
	public Terrain terrain;
	public GameObject logicPlane;
	public TerrainColumn[,] columns;

	// World heights of the heightmap vertices, [z, x] from the chunk's south-west corner.
	float[,] heights;
	public bool isModified;

	public static float MinHeight { get { return -BlockManager.Instance.heightRadius * GridPos.blockHeight; } }
	public static float HeightRange { get { return GridPos.logicHeight - MinHeight; } }

	/// <summary>
	/// Creates the chunk's terrain object and its columns, registered with the BlockManager at
	/// height 0.
	/// </summary>
	public TerrainContainer(Coord coord, int size) {
		this.coord = coord;
		minGridPosCoord = new Coord(coord.x * size, coord.z * size);
		maxGridPosCoord = new Coord(minGridPosCoord.x + size - 1, minGridPosCoord.z + size - 1);
		heights = new float[size + 1, size + 1];

		TerrainData data = new TerrainData();
		data.heightmapResolution = size + 1;
		data.size = new Vector3(size, HeightRange, size);
		data.alphamapResolution = size;
		PrefabManager prefabs = PrefabManager.Instance;
		SplatPrototype[] splats = new SplatPrototype[prefabs.terrainSplatTextures.Count];
		for (int i = 0; i < splats.Length; i++) {
			splats[i] = new SplatPrototype();
			splats[i].texture = prefabs.terrainSplatTextures[i];
		}
		data.splatPrototypes = splats;
		DetailPrototype[] details = new DetailPrototype[prefabs.terrainDetailPrefabs.Count];
		for (int i = 0; i < details.Length; i++) {
			details[i] = new DetailPrototype();
			details[i].prototype = prefabs.terrainDetailPrefabs[i];
		}
		data.detailPrototypes = details;
		data.SetDetailResolution(size, 8);

		// Corners sit half a unit from the column centres, so the terrain starts half a unit west
		// and south of the first column.
		GameObject g = Terrain.CreateTerrainGameObject(data);
		g.name = "Terrain " + coord;
		g.transform.position = new Vector3(minGridPosCoord.x - 0.5f, MinHeight, minGridPosCoord.z - 0.5f);
		g.transform.SetParent(GameManager.Instance.terrainParent, true);
		terrain = g.GetComponent<Terrain>();

		Vector3 center = new Vector3(minGridPosCoord.x + size * 0.5f - 0.5f, GridPos.logicHeight, minGridPosCoord.z + size * 0.5f - 0.5f);
		logicPlane = Object.Instantiate(prefabs.logicPlanePrefab, center, Quaternion.identity);
		logicPlane.transform.SetParent(g.transform, true);
		logicPlane.transform.localScale = new Vector3(size, 1f, size);
		MaterialManager.Instance.AssignLogicMaterial(logicPlane.GetComponent<LogicPlane>().meshRenderer);
		logicPlane.SetActive(TerrainManager.Instance.logicPlaneState);

		columns = new TerrainColumn[size, size];
		for (int z = 0; z < size; z++) {
			for (int x = 0; x < size; x++) {
				TerrainColumn c = new TerrainColumn(new GridPos(minGridPosCoord.x + x, 0, minGridPosCoord.z + z), this);
				c.CalcColumnMetadata();
				columns[z, x] = c;
				BlockManager.Instance.RegisterTerrainColumn(c);
			}
		}
	}

	/// <summary>
	/// Takes every corner from the BlockManager's generating stack, each shared vertex computed
	/// once, and grows grass on the columns above sea level.
	/// </summary>
	public void LoadHeightmapData() {
		BlockManager bm = BlockManager.Instance;
		int size = columns.GetLength(0);
		float[,] vertices = new float[size + 1, size + 1];
		for (int z = 0; z <= size; z++) {
			for (int x = 0; x <= size; x++) {
				vertices[z, x] = bm.WorldVertex(minGridPosCoord.x + x, minGridPosCoord.z + z, -0.5f, -0.5f);
			}
		}
		int[,] grass = new int[size, size];
		foreach (TerrainColumn c in columns) {
			int x = c.position.x - minGridPosCoord.x;
			int z = c.position.z - minGridPosCoord.z;
			c.globalCorners[0] = vertices[z + 1, x + 1];
			c.globalCorners[1] = vertices[z, x + 1];
			c.globalCorners[2] = vertices[z, x];
			c.globalCorners[3] = vertices[z + 1, x];
			c.CalcColumnMetadata();
			c.ApplyHeightsToMesh(true);
			grass[z, x] = c.globalMin > BlockManager.seaLevel ? 1 : 0;
		}
		if (TerrainManager.Instance.isGrassEnabled && terrain.terrainData.detailPrototypes.Length > 1) {
			terrain.terrainData.SetDetailLayer(0, 0, 1, grass);
		}
	}

	public void WriteColumnHeights(TerrainColumn c, bool markModified) {
		int x = c.position.x - minGridPosCoord.x;
		int z = c.position.z - minGridPosCoord.z;
		heights[z + 1, x + 1] = c.globalCorners[0];
		heights[z, x + 1] = c.globalCorners[1];
		heights[z, x] = c.globalCorners[2];
		heights[z + 1, x] = c.globalCorners[3];
		isModified |= markModified;
	}

	// The engine terrain stores heights as fractions of its height range.
	public void ApplyHeights() {
		int n = heights.GetLength(0);
		float[,] normalized = new float[n, n];
		for (int z = 0; z < n; z++) {
			for (int x = 0; x < n; x++) {
				normalized[z, x] = (heights[z, x] - MinHeight) / HeightRange;
			}
		}
		terrain.terrainData.SetHeights(0, 0, normalized);
		isModified = false;
	}

	/// <summary>
	/// Sea water: every column with a corner under sea level gets a source column filled to sea
	/// level at its floor block.
	/// </summary>
	public void LoadWaterBlocks() {
		foreach (TerrainColumn c in columns) {
			if (c.globalMin < BlockManager.seaLevel) {
				WaterManager.Instance.CreateWaterColumn(c, BlockManager.seaLevel - c.baseline, true);
			}
		}
	}

	/// <summary>
	/// Nav data for every column floor, then for the blocks in the chunk and the cells above them,
	/// where structures can carry a walkable top.
	/// </summary>
	public void ScanLocalNavData() {
		NavManager nav = NavManager.Instance;
		foreach (TerrainColumn c in columns) {
			nav.UpdateLocalNavDataAtPosition(c.TerrainTopPos());
		}
		foreach (Block b in BlockManager.Instance.blockList.ToArray()) {
			GridPos p = b.Position;
			if (p.x < minGridPosCoord.x || p.x > maxGridPosCoord.x || p.z < minGridPosCoord.z || p.z > maxGridPosCoord.z) {
				continue;
			}
			nav.UpdateLocalNavDataAtPosition(p);
			nav.UpdateLocalNavDataAtPosition(p.Up);
		}
	}

	public void Destroy() {
		Object.Destroy(terrain.gameObject);
	}
}
