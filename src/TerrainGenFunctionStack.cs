using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenFunctionStack : TerrainGenFunction {
	public TerrainGenUIParameter.OnAddNewFunction AddStackFunction;
	public void CacheCalculations() { }
	public static TerrainGenFunctionStack Create() { return default; }
	public void Destroy() { }
	public void Initialize() { }
	public float Process(float x, float z, float value) { return default; }
	public void ReRandomize() { }
	public List<TerrainGenFunction> functions;
}
