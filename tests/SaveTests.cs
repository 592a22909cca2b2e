using System;
using System.IO;
using System.Linq;
using Xunit;
using static GameScene;

public class SaveTests {
	// What the player sees of a game: chunks, heights, water, resources, buildings, paths, workers, stock, and
	// whether the buildings' access points are the ones the nav finds.
	static string World() {
		BlockManager bm = BlockManager.Instance;
		BuildingManager bu = BuildingManager.Instance;
		GameManager gm = GameManager.Instance;
		return string.Join(" ", TerrainManager.Instance.terrainDictionary.Count, TerrainManager.Instance.revealTriggers.Count,
			bm.terrainColumns.Values.Sum(c => c.globalCorners.Sum()), WaterManager.Instance.waterColumnList.Count, bu.itemSources.Count,
			string.Join(",", bu.buildings.GetAllItems().Select(b => b.type + "@" + b.block.Position)), bu.structures.GetAllItems().Count(),
			string.Join(",", AgentManager.Instance.agents.Select(a => a.type + "@" + a.occupiedNode.position)),
			gm.playerGold, gm.sharedInventory.Count(ItemType.Wood), gm.hotbarConfigRecords.Count, gm.creativeMode,
			bu.buildings.GetAllItems().SelectMany(b => b.accessPoints).All(a => NavManager.Instance.GetAccessPoint(a.worldPosition) == a));
	}

	// Buys the chunk east of the map and gives the sum of its heights.
	static float BuyEastChunk() {
		Coord east = new Coord(1, 0);
		TerrainManager.Instance.revealTriggers[east].Reveal();
		return TerrainManager.Instance.TerrainForCoord(east).columns.Cast<TerrainColumn>().Sum(c => c.globalCorners.Sum());
	}

	[Fact]
	public void SavedGameComesBackAfterChangesAndFromTheWelcomeScreen() {
		Boot();
		Run("mouse 640 5000", "key F10", "press Quit to Main Menu", "press Quit Without Saving", "press New Game", "press Create");
		GameManager gm = GameManager.Instance;
		Building mill = BlockManager.Instance.CreateBuildingFromCursor(BuildingType.LumberMill, BlockManager.Instance.baseOrigin.Offset(new GridPos(5, 0, 0)), 0);
		Run("wait 1", "key F10", "press Save", "type one");
		string saved = World();
		Assert.Equal("one", gm.currentFileName);
		// A named game played on for five minutes is autosaved.
		TimeManager.timeSinceAutosave = 300f;
		Run("frames 2");
		Assert.True(File.Exists(GameSaveFile.PathForName(Data.AutosaveName)));

		// Changes: a chunk bought, the mill removed, admin mode on. Quitting asks to save; saving goes on to the menu.
		float bought = BuyEastChunk();
		mill.RemoveFromGame(true);
		gm.creativeMode = true;
		Run("frames 2", "key F10", "press Quit to Main Menu", "press Save", "type two");
		Assert.Equal(GameState.LaunchMenus, gm.gameState);
		Assert.Equal(new[] { "_Autosave", "one", "two" }, FileManager.FileNames().Select(f => f.name));

		Run("press Load", "press one");
		Assert.Equal(saved, World());
		Assert.Null(Player.LastException);
		// The map goes on as generated: the chunk bought again comes out as it did.
		Assert.Equal(bought, BuyEastChunk());

		Run("key F10", "press Quit to Main Menu", "press Quit Without Saving", "press Resume Last Game");
		Assert.Equal(saved, World());
		Assert.False(gm.isLoading);
	}

	// A mill stopped with a finished plank and no room for it keeps that cycle through a save, and the wood
	// waiting for the next one.
	[Fact]
	public void AMillWaitingForRoomKeepsItsFinishedCycleThroughASave() {
		Boot();
		Run("mouse 640 5000", "key F10", "press Quit to Main Menu", "press Quit Without Saving", "press New Game", "press Create");
		GridPos millPos = BlockManager.Instance.baseOrigin.Offset(new GridPos(5, 0, 0));
		Building mill = BlockManager.Instance.CreateBuildingFromCursor(BuildingType.LumberMill, millPos, 0);
		ItemSlot output = mill.inventory.itemSlotList.itemSlots.First(slot => slot.type == SlotType.Output);
		output.filledItemType = ItemType.Plank;
		output.itemCount = output.itemCapacity;
		mill.inventory.AddItem(ItemType.Wood, 2);
		mill.OnInventoryChanged();
		Run("wait 6");
		mill.inventory.AddItem(ItemType.Wood, 2);
		mill.OnInventoryChanged();
		Assert.Equal(ProductionState.OutputFull, mill.productionState);

		Run("key F10", "press Save", "type one", "key F10", "press Load", "press one");
		mill = BlockManager.Instance.GetBlock(millPos).building;
		Assert.Equal(ProductionState.OutputFull, mill.productionState);
		Assert.Equal(1f, mill.currentlyProducingRecipe.progress);
		Assert.Equal(2, mill.inventory.Count(ItemType.Wood));
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void LoadReportsMissingAndBrokenFilesBeforeTouchingTheWorld() {
		string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string oldDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		try {
			Assert.Equal(LoadResult.NoSaveFileFound, GameSaveFile.Load("none"));
			File.WriteAllText(Path.Combine(dir, "broken.xml"), "<GameSaveFile><chunks><CoordData>");
			// No scene exists here, so a load that reached the world would throw instead.
			Assert.Equal(LoadResult.Error, GameSaveFile.Load("broken"));
			Assert.Equal("broken", FileManager.FileNames()[0].name);
		} finally {
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDir);
			Directory.Delete(dir, true);
		}
	}
}
