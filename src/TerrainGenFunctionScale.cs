using UnityEngine;

/// <summary>
/// Maps the incoming value from the in range onto the out range, clamped to it.
/// </summary>
public class TerrainGenFunctionScale : TerrainGenFunction {
	public float inMax = 1f;
	public float inMin;
	public float outMax = 1f;
	public float outMin;

	public override float Calculate(float x, float z, float value) {
		return Mathf.Lerp(outMin, outMax, Mathf.InverseLerp(inMin, inMax, value));
	}
}
