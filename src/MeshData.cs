using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeshData {
	public MeshData(UnityEngine.Mesh mesh) { }
}
