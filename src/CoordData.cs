using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoordData {
	public int x;
	public int z;
}
