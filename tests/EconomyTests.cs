/*
 * Each test starts a fresh Empty-map game, places buildings by driving the cursor, stocks their
 * inventories directly and advances game time with Run commands. It then checks production state,
 * item counts, gold, the house queue and notification text. Place and Supply are used in that
 * order: a building must exist before anything is supplied to it. The farm test is the exception:
 * it builds a bare Farm component with no game booted.
 */
using UnityEngine;
using Xunit;
using static GameScene;

// Production, houses and research in a new game on the flat Empty map (base at (0,0,0), 50 gold),
// buildings placed through the cursor as the player does.
public class EconomyTests {
	/// <summary>
	/// Place credits the shared stock with the building's cost first, so placement never fails for
	/// lack of materials. It then reads the building back from the block at (x, 0, z). A null
	/// building comes back as null, and a different building type throws at the cast.
	/// </summary>
	static T Place<T>(BuildingType type, int x, int z) where T : Building {
		GameManager.Instance.AddToShared(Crafting.GetBuildingCost(type));
		CustomCursor.Instance.TrySetCursor(type);
		// One frame runs after TrySetCursor before the pointer moves to the cell and clicks. The
		// mouse and Escape lines close the sequence before the block is read.
		Run("frames 1", "point " + x + " 0 " + z, "click", "mouse 0 0", "key Escape");
		return (T)BlockManager.Instance.GetBlock(new GridPos(x, 0, z)).building;
	}

	/// <summary>
	/// OnInventoryChanged follows every AddItem here, because the production state checks after
	/// Supply rely on it.
	/// </summary>
	static void Supply(Building b, ItemType type, int count) {
		b.inventory.AddItem(type, count);
		b.OnInventoryChanged();
	}

	// The four workers fill the population cap: a lodge makes room for the buildings' workers.
	static House NewGame() {
		NewEmptyGame();
		return Place<House>(BuildingType.Lodge, 6, 6);
	}

	[Fact]
	public void LumberMillTakesWoodAndMakesAPlankEachCycle() {
		NewGame();
		Building mill = Place<Building>(BuildingType.LumberMill, 6, 0);
		Supply(mill, ItemType.Wood, 4);
		Assert.Equal(ProductionState.Producing, mill.productionState);
		// The first cycle takes its input as soon as it starts: of the 4 wood supplied, 2 are
		// consumed at once and 2 wait.
		Assert.Equal(2, mill.inventory.Count(ItemType.Wood));
		// Three seconds a plank: the second cycle takes the last wood as the first ends.
		Run("wait 3.5");
		// At 3.5 s the first plank is out and the remaining 2 wood went to the second cycle, so
		// the mill is still producing with no wood left.
		Assert.Equal(1, mill.inventory.Count(ItemType.Plank));
		Assert.Equal(0, mill.inventory.Count(ItemType.Wood));
		Assert.Equal(ProductionState.Producing, mill.productionState);
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void LodgeWaitsForAGoodAndItsMarketSellsItOne() {
		House lodge = NewGame();
		// A lodge joins the consumption queue as soon as it is placed, before any market exists.
		Assert.Contains(lodge, BuildingManager.Instance.houseConsumptionQueue);
		Place<Building>(BuildingType.LumberMill, 6, 0);
		Market market = Place<Market>(BuildingType.Market, 0, 7);
		Assert.Contains(market, lodge.linkedMarkets);
		// Gold is recorded here so the sale below can be checked as an exact difference.
		int gold = GameManager.Instance.playerGold;

		Supply(market, ItemType.Bread, 2);
		Run("frames 2");
		// Of the 2 bread, only one is sold within two frames. That one sale raises gold by its
		// sell value, empties the queue and provides 1 happiness.
		Assert.Equal(1, market.inventory.Count(ItemType.Bread));
		Assert.Equal(gold + Item.SellValueForItem(ItemType.Bread), GameManager.Instance.playerGold);
		Assert.Empty(BuildingManager.Instance.houseConsumptionQueue);
		Assert.Equal(1, GameManager.Instance.happinessProvided);
		Assert.NotNull(Menu.Instance.entityAlertRoot.GetComponentInChildren<TemporaryAlert>());
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void SchoolFinishingFarmingUnlocksTheFarmWithNotifications() {
		NewGame();
		Place<Building>(BuildingType.LumberMill, 6, 0);
		Place<Building>(BuildingType.Market, 0, 7);
		Building school = Place<Building>(BuildingType.School, -6, 6);
		Assert.False(Research.IsUnlocked(BuildingType.Farm));
		// Farming knowledge is brought one short of its maximum, so a single research cycle
		// completes it.
		GameManager.Instance.ModifyPlayerResource(ItemType.KnowledgeFarming, Research.MaxCountForResearchType(ItemType.KnowledgeFarming) - 1);
		school.SetActiveRecipe(RecipeType.ResearchFarming, true);
		Supply(school, ItemType.Grain, 1);
		Supply(school, ItemType.Paper, 1);
		Assert.Equal(ProductionState.Producing, school.productionState);
		// The panel is reset so the texts checked below come only from this research.
		Menu.Instance.notificationPanel.Reset();

		Run("wait 5.5");
		Assert.True(Research.IsCompleted(ItemType.KnowledgeFarming));
		Assert.True(Research.IsUnlocked(BuildingType.Farm));
		Assert.Contains(BuildingType.Farm, GameManager.Instance.tutorialManager.buildingAlerts);
		// Once the research is complete, the school has no production state left.
		Assert.Equal(ProductionState.None, school.productionState);
		Assert.Equal("Research complete: Farming", Menu.Instance.notificationPanel.notificationText.text);
		Run("wait 4");
		// The two notifications come one after the other: the unlock message shows only after four
		// more seconds.
		Assert.Equal("New building unlocked: Farm", Menu.Instance.notificationPanel.notificationText.text);
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void LinkedTilesSpeedUpAFarm() {
		// The Farm component stands alone here, with no scene; a Data instance is created first.
		new Data();
		Farm farm = new GameObject().AddComponent<Farm>();
		farm.linkedPositionCount = 3;
		// Three linked tiles give a speed of 1.3, compared to four decimal places.
		Assert.Equal(1.3f, farm.ProductionSpeed(), 4);
	}
}
