using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct GridPos {
	public GridPos(UnityEngine.Vector3 vector) { }
	public GridPos(int x, int y, int z) { }
	public static void AddDeltaXToList(GridPos pos, GridPos endPos, List<GridPos> pipePreviewPath) { }
	public static void AddDeltaZToList(GridPos startPos, GridPos endPos, List<GridPos> pipePreviewPath) { }
	public int BlockDistance(GridPos gridPos) { return default; }
	public int CalcDir() { return default; }
	public int DirTo(GridPos nextPos) { return default; }
	public GridPos Down { get { return default; } }
	public GridPos LogicPos { get { return default; } }
	public bool Matches(GridPos end) { return default; }
	public GridPos Offset(GridPos offset) { return default; }
	public GridPos Offset(int dir) { return default; }
	public static GridPos OffsetForBlockDir(int dir) { return default; }
	public GridPos Rotated(int facingDir) { return default; }
	public GridPos SteamPos { get { return default; } }
	public List<GridPos> SurroundingCubePositions() { return default; }
	public GridPos Up { get { return default; } }
	public UnityEngine.Vector3 Vector;
	public static UnityEngine.Vector3 VectorForBlockDir(int dir) { return default; }
	public UnityEngine.Vector3 WorldVector;
	public static GridPos Zero;
	public static float /*weak: inferred from arithmetic only*/ blockHeight;
	public static float logicHeight;
	public static int logicLayer;
	public static float steamHeight;
	public static int steamLayer;
	public int x;
	public int y;
	public int z;
}
