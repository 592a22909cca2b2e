using System.Collections.Generic;

/// <summary>
/// Runs its functions in order, each one blending into the result of the ones before, starting
/// from 0. Results are kept per position until the next CacheCalculations, so a map rebuild
/// computes each position once.
/// </summary>
public class TerrainGenFunctionStack : TerrainGenFunction {
	public TerrainGenUIParameter.OnAddNewFunction AddStackFunction;
	public List<TerrainGenFunction> functions;

	private Dictionary<(float, float), float> cache = new Dictionary<(float, float), float>();

	public static TerrainGenFunctionStack Create() {
		TerrainGenFunctionStack stack = new TerrainGenFunctionStack();
		stack.functions = new List<TerrainGenFunction>();
		stack.AddStackFunction = (TerrainFunctionType type) => {
			TerrainGenFunction f = NewFunction(type);
			stack.functions.Add(f);
			return f;
		};
		return stack;
	}

	public void Initialize() {
		ReRandomize();
	}

	public override float Calculate(float x, float z, float value) {
		float result;
		if (cache.TryGetValue((x, z), out result)) {
			return result;
		}

		result = 0f;
		for (int i = 0; i < functions.Count; i++) {
			result = functions[i].Process(x, z, result);
		}
		cache[(x, z)] = result;
		return result;
	}

	public override void ReRandomize() {
		base.ReRandomize();
		foreach (TerrainGenFunction f in functions) {
			f.ReRandomize();
		}
	}

	public override void CacheCalculations() {
		base.CacheCalculations();
		cache.Clear();
		foreach (TerrainGenFunction f in functions) {
			f.CacheCalculations();
		}
	}

	public override void Destroy() {
		base.Destroy();
		foreach (TerrainGenFunction f in functions) {
			f.Destroy();
		}
		functions.Clear();
		cache.Clear();
	}
}
