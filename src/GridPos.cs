using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Block coordinate. x and z are world units, y counts blocks of blockHeight. Directions follow
/// GridData: 0-3 N(+z) E(+x) S W clockwise, 4-7 the diagonals NE SE SW NW, 8 up, 9 down.
/// </summary>
[Serializable]
public struct GridPos : IEquatable<GridPos> {
	public static GridPos Zero = new GridPos(0, 0, 0);

	public static float blockHeight = 0.5f;
	// The logic and steam layers sit above every terrain block (BlockManager.heightRadius).
	public static int logicLayer = 40;
	public static int steamLayer = 44;
	public static float logicHeight = logicLayer * blockHeight;
	public static float steamHeight = steamLayer * blockHeight;

	public int x;
	public int y;
	public int z;

	public GridPos(int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	// Snaps a vector such as a hit normal to the nearest grid offset.
	public GridPos(Vector3 vector) {
		x = Mathf.RoundToInt(vector.x);
		y = Mathf.RoundToInt(vector.y);
		z = Mathf.RoundToInt(vector.z);
	}

	public Vector3 Vector { get { return new Vector3(x, y, z); } }
	public Vector3 WorldVector { get { return new Vector3(x, y * blockHeight, z); } }

	public GridPos Up { get { return new GridPos(x, y + 1, z); } }
	public GridPos Down { get { return new GridPos(x, y - 1, z); } }
	public GridPos LogicPos { get { return new GridPos(x, logicLayer, z); } }
	public GridPos SteamPos { get { return new GridPos(x, steamLayer, z); } }

	public GridPos Offset(GridPos offset) {
		return new GridPos(x + offset.x, y + offset.y, z + offset.z);
	}

	public GridPos Offset(int dir) {
		return Offset(OffsetForBlockDir(dir));
	}

	// Self, dirNone and unknown directions give a zero offset.
	public static GridPos OffsetForBlockDir(int dir) {
		switch (dir) {
			case GridData.dirN: return new GridPos(0, 0, 1);
			case GridData.dirE: return new GridPos(1, 0, 0);
			case GridData.dirS: return new GridPos(0, 0, -1);
			case GridData.dirW: return new GridPos(-1, 0, 0);
			case GridData.dirNE: return new GridPos(1, 0, 1);
			case GridData.dirSE: return new GridPos(1, 0, -1);
			case GridData.dirSW: return new GridPos(-1, 0, -1);
			case GridData.dirNW: return new GridPos(-1, 0, 1);
			case GridData.dirUp: return new GridPos(0, 1, 0);
			case GridData.dirDown: return new GridPos(0, -1, 0);
		}
		return Zero;
	}

	public static Vector3 VectorForBlockDir(int dir) {
		return OffsetForBlockDir(dir).Vector;
	}

	// The direction this offset points in, or dirNone when it is not a unit step.
	public int CalcDir() {
		for (int dir = 0; dir < GridData.surroundMax; dir++) {
			if (Matches(OffsetForBlockDir(dir))) {
				return dir;
			}
		}
		return GridData.dirNone;
	}

	// Direction of an adjacent position, or dirNone when nextPos is not one step away.
	public int DirTo(GridPos nextPos) {
		return new GridPos(nextPos.x - x, nextPos.y - y, nextPos.z - z).CalcDir();
	}

	// Turns this offset clockwise by facingDir quarter turns, as GridData.RotationForDir turns a prefab.
	public GridPos Rotated(int facingDir) {
		int turns = ((facingDir % 4) + 4) % 4;
		GridPos p = this;
		for (int i = 0; i < turns; i++) {
			p = new GridPos(p.z, p.y, -p.x);
		}
		return p;
	}

	public int BlockDistance(GridPos gridPos) {
		return Math.Abs(x - gridPos.x) + Math.Abs(y - gridPos.y) + Math.Abs(z - gridPos.z);
	}

	public bool Matches(GridPos end) {
		return x == end.x && y == end.y && z == end.z;
	}

	// The 26 positions of the 3x3x3 cube around this one.
	public List<GridPos> SurroundingCubePositions() {
		List<GridPos> list = new List<GridPos>();
		for (int dx = -1; dx <= 1; dx++) {
			for (int dy = -1; dy <= 1; dy++) {
				for (int dz = -1; dz <= 1; dz++) {
					if (dx != 0 || dy != 0 || dz != 0) {
						list.Add(new GridPos(x + dx, y + dy, z + dz));
					}
				}
			}
		}
		return list;
	}

	// Adds the positions from pos toward endPos along x, excluding endPos's x, at pos's y and z.
	public static void AddDeltaXToList(GridPos pos, GridPos endPos, List<GridPos> pipePreviewPath) {
		int step = Math.Sign(endPos.x - pos.x);
		for (int i = pos.x; i != endPos.x; i += step) {
			pipePreviewPath.Add(new GridPos(i, pos.y, pos.z));
		}
	}

	public static void AddDeltaZToList(GridPos startPos, GridPos endPos, List<GridPos> pipePreviewPath) {
		int step = Math.Sign(endPos.z - startPos.z);
		for (int i = startPos.z; i != endPos.z; i += step) {
			pipePreviewPath.Add(new GridPos(startPos.x, startPos.y, i));
		}
	}

	public bool Equals(GridPos other) {
		return Matches(other);
	}

	public override bool Equals(object obj) {
		return obj is GridPos && Matches((GridPos)obj);
	}

	public override int GetHashCode() {
		return HashCode.Combine(x, y, z);
	}

	public override string ToString() {
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
