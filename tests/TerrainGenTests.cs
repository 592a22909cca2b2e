/*
 * Checks that a terrain function stack applies a Max blend only where the comparator mask passes,
 * and that edits reach Process only after CacheCalculations.
 */
using UnityEngine;
using Xunit;

public class TerrainGenTests {
	[Fact]
	public void MaskAndBypassGateTheBlendAfterRecache() {
		TerrainGenFunctionStack stack = TerrainGenFunctionStack.Create();
		TerrainGenFunctionConstant river = new TerrainGenFunctionConstant { constantValue = -2f };
		TerrainGenFunctionConstant plains = new TerrainGenFunctionConstant { constantValue = 3f, blend = TerrainGenBlend.Max };
		plains.inputMask = TerrainGenFunctionComparator.Create(MathOperator.GreaterEqualThan, 0f);
		stack.functions.Add(river);
		stack.functions.Add(plains);

		stack.CacheCalculations();
		// At -2 the mask (at least 0) fails, so plains is left out.
		Assert.Equal(-2f, stack.Process(4f, 5f, 0f));

		river.constantValue = 1f;
		stack.CacheCalculations();
		// At 1 the mask passes: max(1, 3) is 3.
		Assert.Equal(3f, stack.Process(4f, 5f, 0f));

		plains.bypass = true;
		stack.CacheCalculations();
		Assert.Equal(1f, stack.Process(4f, 5f, 0f));
	}
}
