using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManager {
	public static void ApplyTerrainModification() { }
	public static Coord ChunkCoordForPos(GridPos pos) { return default; }
	public static void ClearDetailFromLayer(int value, GridPos pos) { }
	public void ClearTerrain() { }
	public void Create(Coord coord, bool flag) { }
	public void CreateRevealTriggersForMissingTerrain() { }
	public static TerrainManager Instance;
	public void LoadAllHeightmapData() { }
	public static void RemoveTreeInstance(UnityEngine.TreeInstance treeInstance, int treeInstanceIndex) { }
	public static void SetLogicPlaneState(bool nowVisible) { }
	public static void SetTerrainTexture(TerrainTextureType terrainTextureType, GridPos pos) { }
	public TerrainContainer /*guess*/ TerrainForCoord(Coord coord) { return default; }
	public int chunksPurchased;
	public bool isGrassEnabled;
	public bool logicPlaneState;
	public Dictionary<Coord, TerrainContainer> terrainDictionary;
	public static int terrainSize;
	public static bool useTerrainDetails;
}
