using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenFunctionComparator : TerrainGenFunction {
	public TerrainGenUIParameter.OnAddNewFunction AddComparatorFunction;
	public static TerrainGenFunctionComparator Create(MathOperator mathOperator, float compareValue) { return default; }
	public TerrainGenFunction compareFunction;
	public float compareValue;
	public bool isFunctionCompare;
	public MathOperator mathOperator;
}
