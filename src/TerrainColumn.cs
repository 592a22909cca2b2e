using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainColumn {
	public int AbsDiffFromGlobalHeight(float worldHeight) { return default; }
	public int AmountToClampToGlobalHeight(float worldHeight) { return default; }
	public int AmountToFillToGlobalHeight(float worldHeight) { return default; }
	public void ApplyHeightsToMesh(bool flag) { }
	public void CalcColumnMetadata() { }
	public static bool CanAutoFlatten(float h, float edgeHeight) { return default; }
	public void ClampToGlobalHeight(float worldHeight) { }
	public string DataString() { return default; }
	public GroundFillData FillDataForBlock(int y) { return default; }
	public void FillToGlobalHeight(float worldHeight) { }
	public float GetGlobalCorner(int i) { return default; }
	public float GlobalCornerAverage() { return default; }
	public float GlobalEdgeHeight(int dirInt) { return default; }
	public float GlobalEdgeMin(int i) { return default; }
	public void LowerCorner(int value, float worldHeight) { }
	public void LowerHeightForCornersOnSide(int value, float worldHeight) { }
	public void RaiseCorner(int value, float worldHeight) { }
	public void RaiseHeightForCornersOnSide(int value, float worldHeight) { }
	public void SetCorner(int value, float h, bool flag) { }
	public void SetCornersToGlobalHeight(float baseHeight, bool flag) { }
	public void SetHeightForCornersOnSide(int dirInt, float h, bool flag) { }
	public void SmoothCornersDown() { }
	public void SmoothCornersUp() { }
	public GridPos TerrainTopPos() { return default; }
	public bool TryGetPreviewActionPos(int y, out GridPos previewActionPos) { previewActionPos = default; return default; }
	public float baseline;
	public float entityHeight;
	public float globalAvg;
	public float[] /*guess: array or list*/ globalCorners;
	public float globalMax;
	public float globalMin;
	public int globalMinBlockY;
	public GridPos position;
}
