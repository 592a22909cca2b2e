using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainToolTests {
	// An empty, flat map at height 0, begun as a game without a base; the player holds the given gold.
	static void BeginFlatGame(int gold) {
		GameScene.Boot();
		BlockManager.Instance.generateMapWithBaseRegion = false;
		BlockManager.Instance.GenerateRandomMap(BiomeType.Empty, MapSizeType.Medium);
		GameManager.Instance.FinalizeMapAndBeginGame();
		GameManager.Instance.ModifyPlayerResource(ItemType.Gold, gold - GameManager.Instance.playerGold);
	}

	static void ClickOn(float x, float y, float z) {
		Player.Execute("point " + x + " " + y + " " + z);
		Player.Execute("frames 1");
		Player.Execute("click");
	}

	[Fact]
	public void RaisingAndFlatteningCostFiveGoldPerBlockOfChange() {
		BeginFlatGame(22);
		TerrainColumn c = BlockManager.Instance.GetTerrain(new GridPos(3, 0, 3));
		TerrainColumn east = BlockManager.Instance.GetTerrain(new GridPos(4, 0, 3));
		CustomCursor.Instance.TrySetCursor(CursorTool.BlockUp);

		ClickOn(3, 0, 3);
		Assert.Equal("0.5,0.5,0.5,0.5", c.DataString());
		Assert.Equal(17, GameManager.Instance.playerGold);
		ClickOn(3, 0.5f, 3);
		Assert.Equal(1f, c.globalMin);
		Assert.Equal(12, GameManager.Instance.playerGold);
		// The east neighbour's west side rose with it.
		Assert.Equal("0,0,1,1", east.DataString());

		// Flattening the slope up to its top is two blocks of change.
		CustomCursor.Instance.TrySetCursor(CursorTool.FlattenUp);
		ClickOn(4, 0.5f, 3);
		Assert.Equal("1,1,1,1", east.DataString());
		Assert.Equal(2, GameManager.Instance.playerGold);

		// Too little gold for another block: nothing changes.
		CustomCursor.Instance.TrySetCursor(CursorTool.BlockUp);
		ClickOn(3, 1f, 3);
		Assert.Equal(1f, c.globalMax);
		Assert.Equal(2, GameManager.Instance.playerGold);
		Assert.Equal("Can not afford", Menu.Instance.playerMessagePanel.messageText.text);
	}

	// Held for a few frames, the water tool pours a block of water a frame into a one-block trench.
	[Fact]
	public void WaterPouredIntoATrenchSpreadsAndSettlesLevel() {
		BeginFlatGame(100);
		for (int x = 3; x <= 5; x++) {
			BlockManager.Instance.ClampOrFillTerrainToWorldHeight(new GridPos(x, 0, 3), -GridPos.blockHeight, 9);
		}
		WaterManager wm = WaterManager.Instance;
		CustomCursor.Instance.TrySetCursor(CursorTool.Water);
		Player.Execute("point 4 -0.5 3");
		Player.Execute("frames 1");
		Player.Execute("down");
		Player.Execute("frames 3");
		Player.Execute("up");
		CustomCursor.Instance.TrySetCursor(null);
		float poured = wm.waterColumnList.Sum(w => w.fillAmount);
		Assert.True(poured >= 3 * GridPos.blockHeight);

		Player.Execute("wait 10");
		Assert.True(wm.waterColumnDict[new GridPos(3, -1, 3)].fillAmount > 0.1f);
		Assert.True(wm.waterColumnDict[new GridPos(5, -1, 3)].fillAmount > 0.1f);
		Assert.Equal(poured, wm.waterColumnList.Sum(w => w.fillAmount), 3);
		Assert.All(wm.waterColumnList, w => Assert.False(w.isActive));
		float[] surfaces = wm.waterColumnList.Select(w => w.GlobalFill()).ToArray();
		Assert.True(surfaces.Max() - surfaces.Min() < 0.02f);

		// A deeper hole dug at one end drains the far end of the trench too.
		BlockManager.Instance.ClampOrFillTerrainToWorldHeight(new GridPos(6, 0, 3), -3 * GridPos.blockHeight, 9);
		Player.Execute("wait 10");
		Assert.True(wm.waterColumnDict[new GridPos(3, -1, 3)].fillAmount < 0.01f);
		Assert.Equal(poured, wm.waterColumnList.Sum(w => w.fillAmount), 2);
	}

	// A closed dam in the trench is a rim the water does not cross.
	[Fact]
	public void AClosedDamHoldsTheWaterBack() {
		BeginFlatGame(100);
		for (int x = 3; x <= 7; x++) {
			BlockManager.Instance.ClampOrFillTerrainToWorldHeight(new GridPos(x, 0, 3), -GridPos.blockHeight, 9);
		}
		Player.Execute("key BackQuote");
		Player.Execute("type admin");
		CustomCursor.Instance.TrySetCursor(StructureType.Dam);
		ClickOn(5, -0.5f, 3);
		Assert.NotNull(BlockManager.Instance.GetBlock(new GridPos(5, -1, 3)).structure);
		WaterManager wm = WaterManager.Instance;
		for (int i = 0; i < 3; i++) {
			wm.AddWater(new GridPos(3, -1, 3));
		}
		Player.Execute("wait 10");
		Assert.True(wm.waterColumnDict[new GridPos(4, -1, 3)].fillAmount > 0.1f);
		Assert.DoesNotContain(wm.waterColumnList, w => w.Position.x >= 5);
	}

	// Admin mode places a tree for free; out of it, removing the tree costs 20 gold.
	[Fact]
	public void AdminModePlacesATreeAndRemovingItCostsTwentyGold() {
		BeginFlatGame(30);
		Player.Execute("key BackQuote");
		Player.Execute("type admin");
		CustomCursor.Instance.TrySetCursor(ItemType.Wood);
		ClickOn(3, 0, 3);
		ItemSource tree = BlockManager.Instance.GetBlock(new GridPos(3, 0, 3)).itemSource;
		Assert.Equal(ItemType.Wood, tree.item);
		Assert.Contains(tree, BuildingManager.Instance.itemSources);
		Player.Execute("key BackQuote");
		Player.Execute("type admin off");

		CustomCursor.Instance.TrySetCursor(CursorTool.RemoveResource);
		ClickOn(3, 0.5f, 3);
		Player.Execute("frames 1");
		Assert.True(tree == null);
		Assert.Empty(BuildingManager.Instance.itemSources);
		Assert.Equal(10, GameManager.Instance.playerGold);
	}

	[Fact]
	public void BuyingAChunkThroughItsPanelChargesTheRisingPrice() {
		BeginFlatGame(250);
		TerrainManager tm = TerrainManager.Instance;
		// Looking down onto the missing chunk east of the map.
		CameraManager.Instance.transform.position = new Vector3(70, 0, 0);
		Player.Execute("point 70 0 5");
		Player.Execute("frames 1");
		Assert.True(Menu.Instance.terrainPurchasePanel.gameObject.activeSelf);
		Assert.Equal(100, Menu.Instance.terrainPurchasePanel.costGrid.displayedCost.Count(ItemType.Gold));

		Player.Execute("press Purchase Terrain");
		Assert.Equal(150, GameManager.Instance.playerGold);
		Assert.Equal(1, tm.chunksPurchased);
		Assert.NotNull(tm.TerrainForCoord(new Coord(1, 0)));

		// The next chunk costs 200: too much.
		Player.Execute("point 134 0 5");
		Player.Execute("frames 1");
		Player.Execute("press Purchase Terrain");
		Assert.Equal(150, GameManager.Instance.playerGold);
		Assert.Equal(1, tm.chunksPurchased);
		Assert.Equal("Can't Afford!", Menu.Instance.playerMessagePanel.messageText.text);
	}
}
