using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeshManager {
	public static void AssignQuadHeights(MeshData meshData, float[] heights) { }
	public static MeshManager /*guess*/ Instance;
	public UnityEngine.Mesh MeshWithDirections(int outletFlags, float[] cornerHeights) { return default; }
}
