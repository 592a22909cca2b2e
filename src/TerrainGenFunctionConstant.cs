using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenFunctionConstant : TerrainGenFunction {
	public float constantValue;
}
