using Xunit;
using static GameScene;

// The admin console (BackQuote, then a typed line through the input field's wired onEndEdit) and the victory,
// in a new game on the flat Empty map.
public class AdminTests {
	[Fact]
	public void ConsoleCommandsChangeTheGameAndAMistypedOneDoesNothing() {
		NewEmptyGame();
		int gold = GameManager.Instance.playerGold;
		Run("key BackQuote");
		Assert.True(Menu.Instance.debugInput.gameObject.activeSelf);
		// Keys typed into the console are not hotkeys.
		Run("key F10");
		Assert.False(Menu.Instance.basicMenu.IsVisible());
		Run("type a Gold 500");
		Assert.Equal(gold + 500, GameManager.Instance.playerGold);
		Assert.False(Menu.Instance.debugInput.gameObject.activeSelf);
		// Input is split on single spaces: a doubled space matches nothing.
		Run("key BackQuote", "type a  Gold 500", "key BackQuote", "type complete Logic");
		Assert.Equal(gold + 500, GameManager.Instance.playerGold);
		Assert.True(Research.IsCompleted(RecipeType.ResearchLogic));
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void ACompletedTeleportationShowsVictoryAndPausesTheGame() {
		NewEmptyGame();
		Run("key BackQuote", "type admin");
		CustomCursor.Instance.TrySetCursor(BuildingType.Teleporter);
		Run("point 8 0 8", "click", "point -8 0 -8");
		Teleporter teleporter = (Teleporter)BlockManager.Instance.GetBlock(new GridPos(8, 0, 8)).building;
		teleporter.inventory.AddItem(ItemType.Omnistone, 500, SlotFilter.None);
		teleporter.OnInventoryChanged();
		Assert.Equal(ProductionState.Producing, teleporter.productionState);
		// Without its elements the teleporter makes no progress; the console's "mana 1" fills all four.
		Run("wait 1");
		Assert.Equal(0f, teleporter.currentlyProducingRecipe.progress);
		teleporter.currentlyProducingRecipe.progress = 0.99f;
		Run("key BackQuote", "type mana 1", "wait 1");
		Assert.Equal(1, GameManager.Instance.teleportations);
		Assert.True(Menu.Instance.victoryPanel.IsVisible());
		Assert.True(TimeManager.isMenuPaused);
		Run("press Continue", "frames 1");
		Assert.False(TimeManager.isMenuPaused);
		Assert.Null(Player.LastException);
	}
}
