using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaterDuct {
	public int LocalHeightForSide(int i) { return default; }
	public float /*weak: inferred from arithmetic only*/ groundOffset;
}
