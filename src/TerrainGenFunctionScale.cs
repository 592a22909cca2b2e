using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenFunctionScale : TerrainGenFunction {
	public float inMax;
	public float inMin;
	public float outMax;
	public float outMin;
}
