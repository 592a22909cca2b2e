/// <summary>
/// Applies the operator to the incoming value and the operand, a constant or another function's
/// output at the same position. Comparisons give 1 or 0, which makes the comparator a mask.
/// </summary>
public class TerrainGenFunctionComparator : TerrainGenFunction {
	/// <summary>
	/// Filled only by the editor hook built in Create; Calculate reads it only while
	/// isFunctionCompare is set.
	/// </summary>
	public TerrainGenUIParameter.OnAddNewFunction AddComparatorFunction;
	public TerrainGenFunction compareFunction;
	public float compareValue;
	public bool isFunctionCompare;
	public MathOperator mathOperator;

	public static TerrainGenFunctionComparator Create(MathOperator mathOperator, float compareValue) {
		TerrainGenFunctionComparator c = new TerrainGenFunctionComparator();
		c.mathOperator = mathOperator;
		c.compareValue = compareValue;
		// Each choice replaces the previous operand function. NewFunction gives null for a type
		// without a function, and Calculate then falls back to compareValue.
		c.AddComparatorFunction = (TerrainFunctionType type) => c.compareFunction = NewFunction(type);
		return c;
	}

	public override float Calculate(float x, float z, float value) {
		float operand = compareValue;
		// The operand function is run with Calculate, not Process, so its own blend, bypass and
		// mask are skipped, and it receives the same incoming value.
		if (isFunctionCompare && null != compareFunction) {
			operand = compareFunction.Calculate(x, z, value);
		}

		switch (mathOperator) {
			case MathOperator.Add:
			return value + operand;
			case MathOperator.Subtract:
			return value - operand;
			case MathOperator.Multiply:
			return value * operand;
			case MathOperator.Divide:
			// A zero operand passes the value through instead of giving infinity or NaN, so 5 / 0
			// gives 5 and 5 % 0 gives 5.
			return operand == 0f ? value : value / operand;
			case MathOperator.Modulo:
			return operand == 0f ? value : value % operand;
			case MathOperator.Equals:
			return value == operand ? 1f : 0f;
			case MathOperator.NotEquals:
			return value != operand ? 1f : 0f;
			case MathOperator.GreaterThan:
			return value > operand ? 1f : 0f;
			case MathOperator.GreaterEqualThan:
			return value >= operand ? 1f : 0f;
			case MathOperator.LesserThan:
			return value < operand ? 1f : 0f;
			case MathOperator.LesserEqualThan:
			return value <= operand ? 1f : 0f;
			default:
			// Any operator without a case returns the incoming value unchanged.
			return value;
		}
	}

	public override void ReRandomize() {
		// The base call handles inputMask before the operand function.
		base.ReRandomize();
		if (null != compareFunction) {
			compareFunction.ReRandomize();
		}
	}

	public override void CacheCalculations() {
		base.CacheCalculations();
		if (null != compareFunction) {
			compareFunction.CacheCalculations();
		}
	}

	public override void Destroy() {
		base.Destroy();
		if (null != compareFunction) {
			compareFunction.Destroy();
		}
		// After both subtrees are destroyed, the operand reference is dropped too.
		compareFunction = null;
	}
}
