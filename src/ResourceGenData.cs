using UnityEngine;

/// <summary>
/// Where one resource type grows: its noise is sampled from the offset, at the scale, and the
/// resource is placed where the noise passes the threshold.
/// </summary>
public class ResourceGenData {
	public ItemType itemType;
	public int offsetX;
	public int offsetZ;
	public float scale;
	public float threshold;

	public ResourceGenData() {
	}

	public ResourceGenData(ItemType itemType, Vector2 noiseOffset, float threshold, float scale) {
		this.itemType = itemType;
		offsetX = (int)noiseOffset.x;
		offsetZ = (int)noiseOffset.y;
		this.threshold = threshold;
		this.scale = scale;
	}
}
