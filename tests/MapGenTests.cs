/*
 * Checks terrain generation and terrain columns. Generate seeds the game RNG, builds a medium
 * random map and flattens every column's corners in x, then z order, so two runs can be compared
 * value by value. The first two tests boot the scene. The last works on a lone BlockManager and a
 * single TerrainColumn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapGenTests {
	static float[] Generate(BiomeType biome, int seed) {
		// The RNG is reset with the seed before every generation. That is why the repeated
		// PlainsRivers run gives identical heights.
		GameManager.Instance.rng = new System.Random(seed);
		BlockManager.Instance.GenerateRandomMap(biome, MapSizeType.Medium);
		// Dictionary enumeration order is not fixed, so the columns are sorted before their
		// corners are concatenated.
		return BlockManager.Instance.terrainColumns.Values.OrderBy(c => c.position.x).ThenBy(c => c.position.z)
			.SelectMany(c => c.globalCorners).ToArray();
	}

	[Fact]
	public void SeedAndBiomeDecideTheHeights() {
		GameScene.Boot();
		BlockManager bm = BlockManager.Instance;
		// The base region is turned on so that the flatness checks around baseOrigin below apply.
		bm.generateMapWithBaseRegion = true;
		float[] plains = Generate(BiomeType.PlainsRivers, 5);

		// The medium map is 128 × 128 columns, split into 4 engine terrains.
		Assert.Equal(128 * 128, bm.terrainColumns.Count);
		Assert.Equal(4, TerrainManager.Instance.terrainDictionary.Count);
		Assert.Equal(plains, Generate(BiomeType.PlainsRivers, 5));
		Assert.NotEqual(plains, Generate(BiomeType.MountainLakes, 5));

		// The base region is flat, and the engine terrain under the cursor has the columns' heights.
		TerrainColumn origin = bm.GetTerrain(bm.baseOrigin);
		// All eight neighbours of the base origin have exactly the origin's corner heights.
		for (int i = 0; i < 8; i++) {
			Assert.Equal(origin.globalCorners, bm.GetTerrain(bm.baseOrigin.Offset(i)).globalCorners);
		}
		Terrain t = TerrainManager.Instance.TerrainForCoord(TerrainManager.ChunkCoordForPos(bm.baseOrigin)).terrain;
		// The engine terrain's sampled height plus its y position matches the column's top, to
		// three decimals.
		Assert.Equal(origin.globalMax, t.SampleHeight(bm.baseOrigin.WorldVector) + t.transform.position.y, 3);
	}

	[Fact]
	public void CreatingTheGameGivesABaseWorkersAndStock() {
		GameScene.Boot();
		// This follows the same menu route as an Empty-map game, but leaves the biome at its
		// default.
		foreach (string line in new[] { "key F10", "press Quit to Main Menu", "press Quit Without Saving", "press New Game", "press Create" }) {
			Player.Execute(line);
		}
		GameManager gm = GameManager.Instance;
		Assert.Equal(GameState.InGame, gm.gameState);
		Assert.Single(BuildingManager.Instance.buildings.GetList(BuildingType.Base));
		Assert.NotEmpty(BuildingManager.Instance.structures.GetList(StructureType.FootPath));
		Assert.Equal(4, AgentManager.Instance.agents.Count);
		Assert.Equal(10, gm.sharedInventory.Count(ItemType.Wood));
		Assert.Equal(50, gm.playerGold);
		Assert.NotEmpty(BuildingManager.Instance.itemSources);
	}

	// Corners run NE, SE, SW, NW; a side holds its two corners, and the floor block holds the lowest.
	[Fact]
	public void ColumnCornersShapeTheFloorAndTheCost() {
		// A BlockManager component is created so that the fill steps below have a
		// modifiedPositionQueue to write to.
		BlockManager bm = new GameObject().AddComponent<BlockManager>();
		TerrainColumn c = new TerrainColumn(new GridPos(3, 0, 4), null);
		c.SetCornersToGlobalHeight(1f, false);
		// With all four corners at 1.0, block 1 is full, block 2 is empty, and the lowest block
		// index is 2. Nothing is queued yet.
		Assert.Equal(2, c.globalMinBlockY);
		Assert.Equal(GroundFillState.Full, c.FillDataForBlock(1).fillState);
		Assert.Equal(GroundFillState.None, c.FillDataForBlock(2).fillState);
		Assert.Empty(bm.modifiedPositionQueue);

		c.SetHeightForCornersOnSide(GridData.dirN, 1.5f, false);
		Assert.Equal(1.5f, c.GlobalEdgeHeight(GridData.dirN));
		// Raising the north side puts NE and NW at 1.5. The east edge, running from NE at 1.5 to
		// SE at 1.0, averages 1.25.
		Assert.Equal(1.25f, c.GlobalEdgeHeight(GridData.dirE));
		Assert.Equal(1.5f, c.GetGlobalCorner(GridData.dirNW - 4));
		GroundFillData ramp = c.FillDataForBlock(2);
		Assert.Equal(GroundFillState.PartialRamp, ramp.fillState);
		// A surface sloping down to the south makes block 2 a partial ramp facing south, with the
		// entity height at the mid value 1.25.
		Assert.Equal(GridData.dirS, ramp.rampDir);
		Assert.Equal(1.25f, c.entityHeight);

		Assert.Equal(1, c.AmountToFillToGlobalHeight(1.5f));
		Assert.Equal(0, c.AmountToFillToGlobalHeight(1f));
		Assert.Equal(2, c.AbsDiffFromGlobalHeight(0.5f));

		// Filling queues every block from the old floor to the new surface.
		c.FillToGlobalHeight(2f);
		Assert.Equal(4, c.globalMinBlockY);
		// Filling to 2 moves the lowest block from 2 to 4, and queues the three blocks y = 2, 3
		// and 4 of this column in that order.
		Assert.Equal(new[] { new GridPos(3, 2, 4), new GridPos(3, 3, 4), new GridPos(3, 4, 4) }, bm.modifiedPositionQueue);
		c.ClampToGlobalHeight(0.5f);
		// Clamping to 0.5 brings all four corners down to 0.5, and DataString lists them
		// comma-separated.
		Assert.Equal("0.5,0.5,0.5,0.5", c.DataString());
	}
}
