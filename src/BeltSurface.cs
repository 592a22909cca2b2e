using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeltSurface {
	public ConveyorBelt parentBelt;
	public UnityEngine.MeshRenderer r;
}
