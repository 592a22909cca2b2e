using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenFunctionNoise : TerrainGenFunction {
	public static TerrainGenFunctionNoise Create(float scaleH, float scaleV) { return default; }
	public float cutoffHigh;
	public float cutoffLow;
	public float globalCutoffHigh;
	public float globalCutoffLow;
	public float globalOffset;
	public float highCompression;
	public float kneeAngle;
	public float kneePos;
	public float kneeSize;
	public float localOffset;
	public float lowCompression;
	public float ridge;
	public float scaleH;
	public float scaleV;
}
