using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenFunction {
	public TerrainGenUIParameter.OnAddNewFunction AddMask;
	public TerrainGenBlend blend;
	public bool bypass;
	public string displayName;
	public TerrainGenFunction inputMask;
}
