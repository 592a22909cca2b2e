/*
 * Holds one grid cell's position, block, neighbor positions and blocks, and terrain fill metadata,
 * plus static helpers for integer direction codes. The codes are 0-3 for cardinals, 4-7 for
 * diagonals, 8-9 for up and down, 10 for self and -1 for none. Bit masks mark direction d with bit
 * 1 << d. LoadBlockData must run before LoadNeighborBlocks, because the neighbor lookup reads the
 * positions it fills.
 */
using UnityEngine;

using System;
using Facepunch;

[System.Serializable]
public class GridData {

	/// <summary>
	/// The six face-adjacent directions: the four cardinals plus up and down, with no diagonals or
	/// self.
	/// </summary>
	public readonly static int[] faceDirections = new int[]{
		GridData.dirN,
		GridData.dirE,
		GridData.dirS,
		GridData.dirW,
		GridData.dirUp,
		GridData.dirDown
	};
	
	public const int dirN = 0;
	public const int dirE = 1;
	public const int dirS = 2;
	public const int dirW = 3;

	public const int dirNE = 4;
	public const int dirSE = 5;
	public const int dirSW = 6;
	public const int dirNW = 7;

	public const int dirUp = 8;
	public const int dirDown = 9;
	public const int dirSelf = 10;

	/// <summary>
	/// The Max constants are exclusive upper bounds for loops over the codes in order; dirMax (11)
	/// covers every code through dirSelf and sizes the neighbor arrays.
	/// </summary>
	public const int cardinalMax = 4;
	public const int waterSourceMax = 8;
	public const int sameLevelMax = 8;
	public const int surroundMax = 10;
	public const int dirMax = 11;
	public const int dirNone = -1;

	public int numWaterNeighbors;
	public int numWaterSources;

	public GridPos position;
	public Block block;

	public GroundFillState terrainFillState;
	public bool isOnTerrain;

	public GridPos[] neighborPositions;
	public Block[] neighborBlocks;

	public GridData () {
		// Both arrays are indexed by direction code, one slot for each code from 0 to 10.
		this.neighborPositions = new GridPos[dirMax];
		this.neighborBlocks = new Block[dirMax];
	}

	public void Reset () {
	}

	public void LoadLocalTerrainMetadata () {
		this.terrainFillState = BlockManager.Instance.TerrainFillStateForPos(this.position).fillState;
		// When the cell's own fill is Full, it counts as on terrain unless the cell below has fill
		// None; for any other fill state it is always on terrain.
		if (this.terrainFillState == GroundFillState.Full) {
			this.isOnTerrain = BlockManager.Instance.TerrainFillStateForPos(this.position.Down).fillState == GroundFillState.None ? false : true;

		} else {
			this.isOnTerrain = true;
		}
	}

	public void LoadNeighborBlocks () {
		for (int index = 0; index < dirMax; index++) {
			// Reads the positions filled by LoadBlockData; before that call they are default
			// GridPos values.
			neighborBlocks[index] = BlockManager.Instance.GetBlock(neighborPositions[index]);
		}
	}

	// just for initializing grid quickly, everything is set to a single block
	public void LoadBlockData (Block b, GridPos p) {
		this.block = b;
		this.position = p;
		// The loop includes dirSelf, whose offset also comes from OffsetForBlockDir.
		for (int i = 0; i < dirMax; i++) {
			GridPos aPos = p.Offset(GridPos.OffsetForBlockDir(i));
			this.neighborPositions[i] = aPos;
		}
	}

	#region location basics

	public GridPos Position {
		get {
			return this.position;
		}
	}

	public static Quaternion IconRotationForDir (int dirInt) {
		if (dirInt == GridData.dirNone) {
			return Quaternion.identity;
		}
		// Turns 90 degrees about Y per code step with a fixed 90 degree X tilt; for example, dirS
		// (2) gives a Y angle of 180.
		return Quaternion.Euler(90f, dirInt * 90f, 0f);
	}

	public static Quaternion RotationForDir (int dirInt) {
		if (dirInt == GridData.dirNone) {
			return Quaternion.identity;
		}
		return Quaternion.LookRotation(GridPos.OffsetForBlockDir(dirInt).Vector);
	}
	#endregion

	#region cardinal grid utilities: rotate, inverse, conversion
	public static bool BitwiseContainsDir(int bitwise, int dirInt) {
		// Shift binds tighter than &, so this tests bit dirInt; for example, a mask of 4 (binary
		// 100) contains dirS (2).
		return ((bitwise & 1 << dirInt) > 0);
	}

	public static int FirstDirFromBitwise(int bitwise) {
		// Returns the lowest set direction; an empty mask returns 0, the same value as dirN.
		for (int dir = 0; dir < GridData.dirMax; dir++) {
			if (BitwiseContainsDir(bitwise, dir)) {
				return dir;
			}
		}
		return 0;
	}

	public static int Rotate (int dirInt, int numClockwiseRotations) {
		// The result wraps within the cardinal or diagonal ring and keeps the ring. For example,
		// dirW (3) + 1 gives 4 % 4 = 0, which is dirN, and dirNW (7) + 1 gives 0 + 4 = 4, which is
		// dirNE. Adding 4 lifts negative sums first: dirN - 1 gives -1, then 3, which is dirW.
		bool isDiagonal = (dirInt >= 4);

		int retVal = dirInt + numClockwiseRotations;
		while (retVal < 0) {
			retVal = retVal + 4;
		}
		retVal = retVal % 4;
		if (isDiagonal) {
			retVal = retVal + 4;
		}
		return retVal;
	}
	
	/// <summary>
	/// A single clockwise step for cardinals only; every other code comes back unchanged.
	/// </summary>
	public static int Rotate (int dirInt) {
		if (dirInt == GridData.dirN) {
			return GridData.dirE;
		}
		if (dirInt == GridData.dirE) {
			return GridData.dirS;
		}
		if (dirInt == GridData.dirS) {
			return GridData.dirW;
		}
		if (dirInt == GridData.dirW) {
			return GridData.dirN;
		}
		return dirInt;
	}

	public static int Inverse (int dirInt) {
		switch (dirInt) {
			case GridData.dirN: return GridData.dirS;
			case GridData.dirNE: return GridData.dirSW;

			case GridData.dirE: return GridData.dirW;
			case GridData.dirSE: return GridData.dirNW;

			case GridData.dirS: return GridData.dirN;
			case GridData.dirSW: return GridData.dirNE;

			case GridData.dirW: return GridData.dirE;
			case GridData.dirNW: return GridData.dirSE;

			case GridData.dirUp: return GridData.dirDown;
			case GridData.dirDown: return GridData.dirUp;

			case GridData.dirSelf: return GridData.dirSelf;

			// Invalid local direction or was None
			case GridData.dirNone: return GridData.dirNone;
		}
		// Codes outside the switch map to dirNone.
		return GridData.dirNone;
	}
		
	// Given the bounds of a structure, how many grid positions it takes up
	public static int GridPlacementForWorldHeight (float worldHeight) {
		// Floors the result, so a partial block rounds down; for example, a height of 2.5 blocks
		// gives 2.
		return Mathf.FloorToInt(worldHeight / GridPos.blockHeight);
	}

	// given a direction in 'world space', convert 
	public static int LocalDirFromGlobalFacing (int globalTestDir, int structureFacingDir) {
		// Vertical directions ignore facing. Horizontal ones are rotated back by the facing count,
		// so global dirE (1) on a structure facing dirE gives local dirN (0).
		if (globalTestDir == GridData.dirUp || globalTestDir == GridData.dirDown) {
			return globalTestDir;
		}
		return Rotate(globalTestDir, -structureFacingDir);
	}
	#endregion
}
