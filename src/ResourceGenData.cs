using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceGenData {
	public ResourceGenData(ItemType itemType, UnityEngine.Vector2 noiseOffset, float threshold, float scale) { }
	public int offsetX;
	public int offsetZ;
	public float scale;
	public float threshold;
}
