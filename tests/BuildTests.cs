using UnityEngine;
using Xunit;
using static GameScene;

// Building through the cursor in a new game on the flat Empty map: the base at (0,0,0) with its footpath
// ring, 10 wood and 50 gold. Ground cells are aimed at with "point x 0 z".
public class BuildTests {
	static Block At(int x, int y, int z) { return BlockManager.Instance.GetBlock(new GridPos(x, y, z)); }

	static int Wood { get { return GameManager.Instance.sharedInventory.Count(ItemType.Wood); } }

	[Fact]
	public void PickingFromTheBuildMenuAndDraggingPlacesAPathLineAndCharges() {
		NewEmptyGame();
		Run("key B", "press Path", "press Foot Path");
		Assert.False(Menu.Instance.buildMenu.IsVisible());
		Assert.Equal("Foot Path", Menu.Instance.buildActionPanel.headerText.text);
		Run("point -6 0 3", "down", "point -6 0 4", "point -6 0 5", "up");
		for (int z = 3; z <= 5; z++) {
			Assert.Equal(StructureType.FootPath, At(-6, 0, z).pathStructure.type);
		}
		Assert.Equal(7, Wood);
		Assert.NotNull(NavManager.Instance.GetData(new GridPos(-6, 0, 4)));
		Assert.Equal(NavPathType.FootPath, NavManager.Instance.GetData(new GridPos(-6, 0, 4)).navPathType);

		// A lodge costs 15 wood: refused with the missing item named.
		Run("key B", "press Building", "press Lodge", "point 6 0 6", "click");
		Assert.Null(At(6, 0, 6));
		Assert.Equal("Not enough Wood", Menu.Instance.playerMessagePanel.messageText.text);
		GameManager.Instance.AddToShared(new ItemList(new ItemCount(ItemType.Wood, 10)));
		Run("frames 1", "click");
		Assert.Equal(BuildingType.Lodge, At(6, 0, 6).building.type);
		Assert.Equal(2, Wood);
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void RemovingGivesTheCostBack() {
		NewEmptyGame();
		Research.DebugSetCompleted(ItemType.KnowledgeLogicBasic);
		GameManager.Instance.AddToShared(new ItemList(new ItemCount(ItemType.IronPlate, 1), new ItemCount(ItemType.Plank, 1)));
		CustomCursor.Instance.TrySetCursor(StructureType.PathGate);
		Run("point 2 0 1", "click");
		Assert.Equal(StructureType.PathGate, At(2, 0, 1).overlayStructure.type);
		Assert.Equal(0, GameManager.Instance.sharedInventory.Count(ItemType.Plank));

		// Delete takes the selected gate away, X (remove block) the footpath of the base's ring under it.
		Run("press Select", "point 2 0.5 1", "click", "key Delete");
		Assert.Null(At(2, 0, 1).overlayStructure);
		Assert.Equal(1, GameManager.Instance.sharedInventory.Count(ItemType.Plank));
		Assert.Equal(1, GameManager.Instance.sharedInventory.Count(ItemType.IronPlate));
		Run("key X", "point 2 0 1", "click");
		Assert.Null(At(2, 0, 1));
		Assert.Equal(11, Wood);
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void ACostTakenFromTwoStoresTakesFromTheSecondOnlyWhatIsStillNeeded() {
		NewEmptyGame();
		Run("key BackQuote", "type admin", "key 7", "point 6 0 -6", "click", "key BackQuote", "type admin off");
		Run("press Select", "point 6 1 -6", "click", "key BackQuote", "type a Wood 20");
		Building barn = At(6, 0, -6).building;
		Assert.Equal(BuildingType.Barn, barn.type);

		// A lodge costs 15 wood: the base's 10, then 5 of the barn's 20.
		Run("key B", "press Building", "press Lodge", "point 6 0 6", "click", "frames 1");
		Assert.Equal(BuildingType.Lodge, At(6, 0, 6).building.type);
		Assert.Equal(15, barn.inventory.Count(ItemType.Wood));
		Assert.Equal(15, Wood);
		Assert.Null(Player.LastException);
	}

	// A steam pipe drag over 6 new cells asks for 6 pipes (and 4 gold each) and lays them all.
	[Fact]
	public void ASteamPipeDragAsksForOnePipeForEachNewCell() {
		NewEmptyGame();
		Research.DebugSetCompleted(ItemType.KnowledgeSteamPower);
		GameManager.Instance.AddToShared(new ItemList(new ItemCount(ItemType.SteamPipe, 6)));
		CustomCursor.Instance.TrySetCursor(StructureType.SteamPipe);
		Run("frames 30", "point 3 22 -2", "down", "point 3 22 -1", "point 3 22 3");
		Assert.Equal(6, CustomCursor.Instance.structurePreviewCount);
		Run("up", "frames 2");
		for (int z = -2; z <= 3; z++) {
			Assert.Equal(StructureType.SteamPipe, At(3, GridPos.steamLayer, z).pathStructure.type);
		}
		Assert.Equal(0, GameManager.Instance.sharedInventory.Count(ItemType.SteamPipe));
		Assert.Equal(26, GameManager.Instance.sharedInventory.Count(ItemType.Gold));
		Assert.Null(Player.LastException);
	}
}
