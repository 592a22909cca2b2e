using UnityEngine;
using System.Linq;
using System.Globalization;

/// <summary>
/// One terrain cell of a chunk. The four corner heights are world heights, indexed like the diagonal
/// directions (0 NE, 1 SE, 2 SW, 3 NW); side d holds corners d and d-1. The floor block is the block
/// holding the lowest corner.
/// </summary>
public class TerrainColumn {

	public GridPos position;
	public TerrainContainer container;

	public float[] globalCorners;
	public float globalMax;
	public float globalMin;
	public float globalAvg;
	public int globalMinBlockY;
	public float entityHeight;
	public float baseline;

	public TerrainColumn(GridPos position, TerrainContainer container) {
		this.position = position;
		this.container = container;
		globalCorners = new float[4];
	}

	public void CalcColumnMetadata() {
		float[] c = globalCorners;
		globalMin = Mathf.Min(Mathf.Min(c[0], c[1]), Mathf.Min(c[2], c[3]));
		globalMax = Mathf.Max(Mathf.Max(c[0], c[1]), Mathf.Max(c[2], c[3]));
		globalAvg = (c[0] + c[1] + c[2] + c[3]) * 0.25f;
		globalMinBlockY = Mathf.FloorToInt(globalMin / GridPos.blockHeight);
		baseline = globalMinBlockY * GridPos.blockHeight;
		// Entities stand at the average height, kept inside the floor block as CreateVectorForPos does.
		entityHeight = Mathf.Clamp(globalAvg, baseline, baseline + GridPos.blockHeight);
	}

	public float GlobalCornerAverage() {
		return globalAvg;
	}

	public float GetGlobalCorner(int i) {
		if (i < 4) {
			return globalCorners[i];
		}
		return GlobalEdgeHeight(i);
	}

	/// <summary>
	/// A side is the mean of its two corners, a diagonal its corner, and up, down or self the mean
	/// of all four.
	/// </summary>
	public float GlobalEdgeHeight(int dirInt) {
		if (dirInt < 4) {
			return (globalCorners[dirInt] + globalCorners[(dirInt + 3) % 4]) * 0.5f;
		}
		if (dirInt < 8) {
			return globalCorners[dirInt - 4];
		}
		return globalAvg;
	}

	public float GlobalEdgeMin(int i) {
		return Mathf.Min(globalCorners[i], globalCorners[(i + 3) % 4]);
	}

	public GroundFillData FillDataForBlock(int y) {
		return BlockManager.Instance.FillDataForCorners(globalCorners, y * GridPos.blockHeight);
	}

	public GridPos TerrainTopPos() {
		return new GridPos(position.x, globalMinBlockY, position.z);
	}

	/// <summary>
	/// The floor block, or the cursor's block above it when something there can carry a build.
	/// </summary>
	public bool TryGetPreviewActionPos(int y, out GridPos previewActionPos) {
		previewActionPos = TerrainTopPos();
		if (y > globalMinBlockY) {
			GridPos raised = new GridPos(position.x, y, position.z);
			if (BlockManager.Instance.FoundationDataForPos(raised).fillState != GroundFillState.None) {
				previewActionPos = raised;
			}
		}
		return true;
	}

	public string DataString() {
		return string.Join(",", globalCorners.Select(corner => corner.ToString(CultureInfo.InvariantCulture)));
	}

	// Costs count the block steps of change: raising a flat column by one block is 1.
	public int AmountToFillToGlobalHeight(float worldHeight) {
		return Steps(worldHeight - globalMin);
	}

	public int AmountToClampToGlobalHeight(float worldHeight) {
		return Steps(globalMax - worldHeight);
	}

	public int AbsDiffFromGlobalHeight(float worldHeight) {
		return Mathf.Max(Steps(worldHeight - globalMin), Steps(globalMax - worldHeight));
	}

	static int Steps(float delta) {
		return Mathf.Max(0, Mathf.CeilToInt(delta / GridPos.blockHeight));
	}

	public static bool CanAutoFlatten(float h, float edgeHeight) {
		return Mathf.Abs(h - edgeHeight) <= Ground.CornerMax;
	}

	public void SetCorner(int value, float h, bool flag) {
		Reshape(1 << value, h, 0, flag);
	}

	public void RaiseCorner(int value, float worldHeight) {
		Reshape(1 << value, worldHeight, 1, true);
	}

	public void LowerCorner(int value, float worldHeight) {
		Reshape(1 << value, worldHeight, -1, true);
	}

	public void SetHeightForCornersOnSide(int dirInt, float h, bool flag) {
		Reshape(SideMask(dirInt), h, 0, flag);
	}

	public void RaiseHeightForCornersOnSide(int value, float worldHeight) {
		Reshape(SideMask(value), worldHeight, 1, true);
	}

	public void LowerHeightForCornersOnSide(int value, float worldHeight) {
		Reshape(SideMask(value), worldHeight, -1, true);
	}

	public void SetCornersToGlobalHeight(float baseHeight, bool flag) {
		Reshape(15, baseHeight, 0, flag);
	}

	public void FillToGlobalHeight(float worldHeight) {
		Reshape(15, worldHeight, 1, true);
	}

	public void ClampToGlobalHeight(float worldHeight) {
		Reshape(15, worldHeight, -1, true);
	}

	public void SmoothCornersUp() {
		Reshape(15, globalMax, 0, true);
	}

	public void SmoothCornersDown() {
		Reshape(15, globalMin, 0, true);
	}

	static int SideMask(int dirInt) {
		return (1 << dirInt) | (1 << ((dirInt + 3) % 4));
	}

	/// <summary>
	/// Sets (mode 0), raises to (1) or lowers to (-1) height h the corners in cornerMask. With
	/// queueMetadata every block between the old and the new surface is queued for a metadata pass.
	/// </summary>
	void Reshape(int cornerMask, float h, int mode, bool queueMetadata) {
		int lowY = globalMinBlockY;
		int highY = Mathf.FloorToInt(globalMax / GridPos.blockHeight);
		for (int i = 0; i < 4; i++) {
			if ((cornerMask & (1 << i)) == 0) { continue; }
			if (mode > 0) {
				globalCorners[i] = Mathf.Max(globalCorners[i], h);
			} else if (mode < 0) {
				globalCorners[i] = Mathf.Min(globalCorners[i], h);
			} else {
				globalCorners[i] = h;
			}
		}
		CalcColumnMetadata();
		if (!queueMetadata) { return; }
		lowY = Mathf.Min(lowY, globalMinBlockY);
		highY = Mathf.Max(highY, Mathf.FloorToInt(globalMax / GridPos.blockHeight));
		for (int y = lowY; y <= highY; y++) {
			BlockManager.Instance.TryQueueMetadata(new GridPos(position.x, y, position.z));
		}
	}

	/// <summary>
	/// Writes the corners into the chunk's heightmap; the engine terrain takes them at the next
	/// TerrainManager.ApplyTerrainModification.
	/// </summary>
	public void ApplyHeightsToMesh(bool flag) {
		container.WriteColumnHeights(this, flag);
	}
}
