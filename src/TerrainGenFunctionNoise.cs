using UnityEngine;

/// <summary>
/// Perlin noise shaped into a height. The sample n (0..1) is sampled at (x, z) / scaleH from a
/// random offset, raised by ridge along its middle line, clamped to the local cutoffs, turned into
/// s = 2n - 1 and shifted by the anchor (localOffset). Above kneePos the slope changes by
/// kneeAngle, eased in over kneeSize. Values below 0 shrink by lowCompression, above 0 by
/// highCompression. The height is s * scaleV + globalOffset, clamped to the global cutoffs.
/// </summary>
public class TerrainGenFunctionNoise : TerrainGenFunction {
	public float cutoffHigh;
	public float cutoffLow;
	public float globalCutoffHigh;
	public float globalCutoffLow;
	public float globalOffset;
	public float highCompression;
	public float kneeAngle;
	public float kneePos;
	public float kneeSize;
	public float localOffset;
	public float lowCompression;
	public float ridge;
	public float scaleH;
	public float scaleV;

	private int offsetX;
	private int offsetZ;

	public static TerrainGenFunctionNoise Create(float scaleH, float scaleV) {
		TerrainGenFunctionNoise f = new TerrainGenFunctionNoise();
		f.scaleH = scaleH;
		f.scaleV = scaleV;
		f.cutoffHigh = 1f;
		f.globalCutoffLow = -50f;
		f.globalCutoffHigh = 50f;
		return f;
	}

	public override float Calculate(float x, float z, float value) {
		float n = Mathf.PerlinNoise((x + offsetX) / scaleH, (z + offsetZ) / scaleH);
		n = Mathf.Lerp(n, Mathf.Max(n, 1f - Mathf.Abs(n * 2f - 1f)), ridge);
		n = Mathf.Clamp(n, cutoffLow, cutoffHigh);

		float s = n * 2f - 1f + localOffset;
		float kneeStart = kneePos - kneeSize / 2f;
		if (s >= kneePos + kneeSize / 2f) {
			s += kneeAngle * (s - kneePos);
		} else if (s > kneeStart) {
			s += kneeAngle * (s - kneeStart) * (s - kneeStart) / (2f * kneeSize);
		}
		s *= s < 0f ? 1f - lowCompression : 1f - highCompression;

		return Mathf.Clamp(s * scaleV + globalOffset, globalCutoffLow, globalCutoffHigh);
	}

	public override void ReRandomize() {
		base.ReRandomize();
		System.Random r = new System.Random(BlockManager.GetRandomTerrainSeed());
		offsetX = r.Next(Data.rngMin, Data.rngMax);
		offsetZ = r.Next(Data.rngMin, Data.rngMax);
	}
}
