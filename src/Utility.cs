using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Utility {
	public static UnityEngine.Quaternion RandomRotation() { return default; }
}
