using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PositionData {
	public static bool ReadPosition(string positionString, out GridPos pos) { pos = default; return default; }
	public static UnityEngine.Vector3 ReadVector(string posString) { return default; }
	public static string Write(GridPos pos) { return default; }
	public static string Write(UnityEngine.Vector3 v) { return default; }
}
