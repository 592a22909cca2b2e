using UnityEngine;

/// <summary>
/// One node of the terrain generation tree. Process blends the node's own output into the
/// incoming value; a mask weighs the blended result against the incoming value (0 keeps the
/// input, 1 takes the blend) and a bypassed node passes the value through.
/// </summary>
public class TerrainGenFunction {
	public TerrainGenUIParameter.OnAddNewFunction AddMask;
	public TerrainGenBlend blend;
	public bool bypass;
	public string displayName;
	public TerrainGenFunction inputMask;

	public TerrainGenFunction() {
		AddMask = (TerrainFunctionType type) => inputMask = NewFunction(type);
	}

	public float Process(float x, float z, float value) {
		if (bypass) {
			return value;
		}

		float output = Calculate(x, z, value);
		float result;
		switch (blend) {
			case TerrainGenBlend.Multiply:
			result = value * output;
			break;
			case TerrainGenBlend.Min:
			result = Mathf.Min(value, output);
			break;
			case TerrainGenBlend.Max:
			result = Mathf.Max(value, output);
			break;
			default:
			// None stacks layers the same way as Add.
			result = value + output;
			break;
		}

		if (null != inputMask && !inputMask.bypass) {
			result = Mathf.Lerp(value, result, inputMask.Calculate(x, z, value));
		}
		return result;
	}

	public virtual float Calculate(float x, float z, float value) {
		return value;
	}

	public virtual void ReRandomize() {
		if (null != inputMask) {
			inputMask.ReRandomize();
		}
	}

	public virtual void CacheCalculations() {
		if (null != inputMask) {
			inputMask.CacheCalculations();
		}
	}

	public virtual void Destroy() {
		if (null != inputMask) {
			inputMask.Destroy();
		}
		inputMask = null;
	}

	/// <summary>
	/// Builds a function chosen in the editor, with fresh random offsets. EaseSquare has no
	/// function and gives null.
	/// </summary>
	protected static TerrainGenFunction NewFunction(TerrainFunctionType type) {
		TerrainGenFunction f;
		switch (type) {
			case TerrainFunctionType.Stack:
			f = TerrainGenFunctionStack.Create();
			break;
			case TerrainFunctionType.Noise:
			f = TerrainGenFunctionNoise.Create(25f, 4f);
			break;
			case TerrainFunctionType.Comparator:
			f = TerrainGenFunctionComparator.Create(MathOperator.GreaterEqualThan, 0f);
			break;
			case TerrainFunctionType.Constant:
			f = new TerrainGenFunctionConstant();
			break;
			case TerrainFunctionType.Scale:
			f = new TerrainGenFunctionScale();
			break;
			default:
			return null;
		}
		f.displayName = type.ToString();
		f.ReRandomize();
		return f;
	}
}
