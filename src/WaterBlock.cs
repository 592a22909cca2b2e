using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaterBlock : MonoBehaviour {
	public void UpdateRender() { }
	public Block block;
	public float fill;
	public float fillThisUpdate;
	public bool isAtRest;
	public bool isSource;
}
