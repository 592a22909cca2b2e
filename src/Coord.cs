using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct Coord {
	public Coord(int x, int z) { }
	public int x;
	public int z;
}
