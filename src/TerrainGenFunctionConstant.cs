/// <summary>
/// Returns constantValue at every position, ignoring the incoming value entirely.
/// </summary>
public class TerrainGenFunctionConstant : TerrainGenFunction {
	public float constantValue;

	public override float Calculate(float x, float z, float value) {
		return constantValue;
	}
}
