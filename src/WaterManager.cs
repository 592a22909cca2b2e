using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaterManager {
	public void AddWater(GridPos highlightedActionPos) { }
	public WaterColumn CreateOverflowWater(GridPos pos) { return default; }
	public WaterColumn GetHighestWater(int x, int y, int z) { return default; }
	public WaterColumn GetLowestWater(int x, int minimumY, int z) { return default; }
	public float HighestNeighborEdge(GridPos neighborPos, int value) { return default; }
	public static WaterManager /*guess*/ Instance;
	public void LoadAllNeighbors() { }
	public void OnMetadataChangedForPositions(List<GridPos> modifiedPositionQueue) { }
	public void UpdateMeshFromCorners(WaterColumn waterColumn) { }
	public static int flowDirMax;
	public static int neighborMax;
	public Dictionary<GridPos, WaterColumn> waterColumnDict;
	public List<WaterColumn> waterColumnList;
}
