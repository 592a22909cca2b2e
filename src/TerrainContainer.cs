using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainContainer {
	public void LoadWaterBlocks() { }
	public void ScanLocalNavData() { }
	public Coord /*guess*/ maxGridPosCoord;
	public Coord /*guess*/ minGridPosCoord;
	public UnityEngine.Terrain /*guess*/ terrain;
}
