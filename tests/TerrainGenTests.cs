using UnityEngine;
using Xunit;

public class TerrainGenTests {
	static float[] Heights(BlockManager bm, BiomeType biome, int seed) {
		bm.InitializeRandomSeed(seed);
		TerrainGenFunctionStack stack = bm.GetGenStackForBiome(biome);
		stack.Initialize();
		stack.CacheCalculations();
		float[] heights = new float[8];
		for (int i = 0; i < heights.Length; i++) {
			heights[i] = stack.Process(i * 13f, i * -7f, 0f);
		}
		return heights;
	}

	[Fact]
	public void BiomeStackIsSeededAndDiffersByBiome() {
		BlockManager bm = new GameObject().AddComponent<BlockManager>();
		float[] plains = Heights(bm, BiomeType.PlainsRivers, 7);

		Assert.Contains(plains, h => h != plains[0]);
		Assert.Equal(plains, Heights(bm, BiomeType.PlainsRivers, 7));
		Assert.NotEqual(plains, Heights(bm, BiomeType.PlainsRivers, 8));
		Assert.NotEqual(plains, Heights(bm, BiomeType.MountainLakes, 7));
	}

	// The Plains and Rivers rule: a Max layer masked by "value >= 0" leaves the river below 0 alone.
	[Fact]
	public void MaskAndBypassGateTheBlendAfterRecache() {
		TerrainGenFunctionStack stack = TerrainGenFunctionStack.Create();
		TerrainGenFunctionConstant river = new TerrainGenFunctionConstant { constantValue = -2f };
		TerrainGenFunctionConstant plains = new TerrainGenFunctionConstant { constantValue = 3f, blend = TerrainGenBlend.Max };
		plains.inputMask = TerrainGenFunctionComparator.Create(MathOperator.GreaterEqualThan, 0f);
		stack.functions.Add(river);
		stack.functions.Add(plains);

		stack.CacheCalculations();
		Assert.Equal(-2f, stack.Process(4f, 5f, 0f));

		river.constantValue = 1f;
		stack.CacheCalculations();
		Assert.Equal(3f, stack.Process(4f, 5f, 0f));

		plains.bypass = true;
		stack.CacheCalculations();
		Assert.Equal(1f, stack.Process(4f, 5f, 0f));
	}
}
