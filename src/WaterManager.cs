using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the water columns by block position. Terrain water sits on a column's floor block; its
/// neighbours are linked by the WaterColumns themselves, over the four flow directions and the
/// four diagonals.
/// </summary>
public class WaterManager : MonoBehaviour {

	public static WaterManager Instance;

	public static int flowDirMax = GridData.cardinalMax;
	public static int neighborMax = GridData.waterSourceMax;

	public GameObject waterColumnPrefab;

	public Dictionary<GridPos, WaterColumn> waterColumnDict;
	public List<WaterColumn> waterColumnList;

	void Awake() {
		Instance = this;
		waterColumnDict = new Dictionary<GridPos, WaterColumn>();
		waterColumnList = new List<WaterColumn>();
	}

	/// <summary>
	/// Puts a water column filled by fill above the floor block of the terrain column.
	/// </summary>
	public WaterColumn CreateWaterColumn(TerrainColumn terrain, float fill, bool isSource) {
		return CreateWaterColumn(terrain, terrain.TerrainTopPos(), fill, isSource);
	}

	public WaterColumn CreateWaterColumn(TerrainColumn terrain, GridPos pos, float fill, bool isSource) {
		Block b = BlockManager.Instance.GetBlock(pos);
		if (null == b) {
			b = BlockManager.Instance.CreateEmptyBlock(pos);
		}
		GameObject g = Instantiate(waterColumnPrefab, pos.WorldVector, Quaternion.identity);
		g.name = "Water " + pos;
		g.transform.SetParent(GameManager.Instance.terrainParent, true);
		WaterColumn w = g.GetComponent<WaterColumn>();
		w.block = b;
		w.parentTerrain = terrain;
		w.coord = terrain.container.coord;
		w.fillAmount = fill;
		w.isSource = isSource;
		b.waterColumn = w;
		waterColumnDict[pos] = w;
		waterColumnList.Add(w);
		w.CalcLocalTerrainData();
		UpdateMeshFromCorners(w);
		return w;
	}

	/// <summary>
	/// One flow step of the moving water: every CalcFlowOut runs before any Flow, and water that
	/// spilled into new cells gets its metadata afterwards. Water still moving wakes resting water
	/// standing higher beside it, so a cell that drained is refilled from upstream.
	/// </summary>
	void Update() {
		if (TimeManager.isPaused) { return; }
		List<WaterColumn> active = waterColumnList.FindAll(w => w.isActive);
		foreach (WaterColumn w in active) {
			w.CalcFlowOut(TimeManager.deltaGameTime);
		}
		active = waterColumnList.FindAll(w => w.isActive);
		foreach (WaterColumn w in active) {
			w.Flow();
			UpdateMeshFromCorners(w);
		}
		foreach (WaterColumn w in active) {
			for (int i = 0; w.isActive && i < flowDirMax; i++) {
				WaterColumn n = w.neighbors[i];
				if (null != n && !n.isActive && n.GlobalFill() - w.GlobalFill() >= 0.02f && n.GlobalFill() > w.flowEdges[i]) {
					n.isActive = true;
				}
			}
		}
		BlockManager.Instance.ProcessMetadataQueue();
	}

	// Runs once everything is loaded, so the surfaces of loaded water are drawn here too.
	public void LoadAllNeighbors() {
		for (int i = 0; i < waterColumnList.Count; i++) {
			waterColumnList[i].LoadNeighbors();
			UpdateMeshFromCorners(waterColumnList[i]);
		}
	}

	/// <summary>
	/// The highest water in the column of cells at or below y.
	/// </summary>
	public WaterColumn GetHighestWater(int x, int y, int z) {
		for (int i = y; i >= -BlockManager.Instance.heightRadius; i--) {
			WaterColumn w;
			if (waterColumnDict.TryGetValue(new GridPos(x, i, z), out w) && null != w) {
				return w;
			}
		}
		return null;
	}

	/// <summary>
	/// The lowest water in the column of cells at or above minimumY.
	/// </summary>
	public WaterColumn GetLowestWater(int x, int minimumY, int z) {
		for (int i = minimumY; i <= BlockManager.Instance.heightRadius; i++) {
			WaterColumn w;
			if (waterColumnDict.TryGetValue(new GridPos(x, i, z), out w) && null != w) {
				return w;
			}
		}
		return null;
	}

	/// <summary>
	/// The rim of a cell without water is its terrain's edge on the given side, or the top of the
	/// cell where a closed dam or a solid structure fills it. Off the map there is no rim to cross.
	/// </summary>
	public float HighestNeighborEdge(GridPos neighborPos, int value) {
		TerrainColumn t = BlockManager.Instance.GetTerrain(neighborPos);
		if (null == t) {
			return WaterColumn.upperHeight;
		}
		float edge = t.GlobalEdgeHeight(value);
		if (!BlockManager.Instance.CanContainWater(neighborPos)) {
			edge = Mathf.Max(edge, (neighborPos.y + 1) * GridPos.blockHeight);
		}
		return edge;
	}

	/// <summary>
	/// Each corner of the surface is the mean height of the water meeting there: this column's and
	/// that of the side and diagonal neighbours it flows with.
	/// </summary>
	public void UpdateMeshFromCorners(WaterColumn waterColumn) {
		float y = waterColumn.transform.position.y;
		for (int i = 0; i < 4; i++) {
			float sum = waterColumn.GlobalFill();
			int count = 1;
			foreach (int dir in new int[] { i, (i + 1) % 4, i + 4 }) {
				WaterColumn n = waterColumn.ActiveFlowNeighbor(dir);
				if (null != n) {
					sum += n.GlobalFill();
					count++;
				}
			}
			waterColumn.globalCorners[i] = sum / count;
			waterColumn.localCorners[i] = sum / count - y;
		}
		MeshManager.AssignQuadHeights(waterColumn.meshData, waterColumn.localCorners);
	}

	/// <summary>
	/// Water at a changed position relinks its neighbours and starts moving again.
	/// </summary>
	public void OnMetadataChangedForPositions(List<GridPos> modifiedPositionQueue) {
		foreach (GridPos p in modifiedPositionQueue) {
			WaterColumn w;
			if (waterColumnDict.TryGetValue(p, out w) && null != w) {
				w.LoadNeighbors();
				w.isActive = true;
			}
		}
	}

	/// <summary>
	/// An empty column on the floor of the terrain at pos, or on top of the dam or wall standing
	/// there, or the water already there.
	/// </summary>
	public WaterColumn CreateOverflowWater(GridPos pos) {
		TerrainColumn t = BlockManager.Instance.GetTerrain(pos);
		if (null == t) {
			return null;
		}
		GridPos p = t.TerrainTopPos();
		while (!BlockManager.Instance.CanContainWater(p)) {
			p = p.Up;
		}
		WaterColumn w;
		if (waterColumnDict.TryGetValue(p, out w) && null != w) {
			return w;
		}
		w = CreateWaterColumn(t, p, 0f, false);
		BlockManager.Instance.TryQueueMetadata(w.Position);
		return w;
	}

	/// <summary>
	/// Adds one block of water on the floor of the terrain at the position.
	/// </summary>
	public void AddWater(GridPos highlightedActionPos) {
		WaterColumn w = CreateOverflowWater(highlightedActionPos);
		if (null == w) {
			return;
		}
		w.fillAmount += GridPos.blockHeight;
		w.isActive = true;
		UpdateMeshFromCorners(w);
		BlockManager.Instance.ProcessMetadataQueue();
	}
}
