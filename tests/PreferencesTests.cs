/*
 * Drives the game through text commands sent to Player.Execute to check that options chosen in the
 * menu and a remapped key survive a reboot with kept data, and that the tutorial moves on when
 * wood reaches the base. Each test boots a fresh scene first. GameScene.Boot(keepData: true) acts
 * as the restart, so every assert after it shows only what was kept.
 */
using UnityEngine;
using Xunit;

public class PreferencesTests {
	[Fact]
	public void PreferencesSetInTheMenuAreKeptAcrossARestart() {
		GameScene.Boot();
		// These are the defaults, so the asserts after the restart can only pass if the menu
		// changes were stored.
		Assert.Equal(60, Application.targetFrameRate);
		Assert.True(TimeManager.useAutosave);
		Player.Execute("key F10");
		Player.Execute("press Options");
		Player.Execute("press Video");
		Player.Execute("press Framerate");
		Player.Execute("press 30");
		// The new framerate applies at once, before the menu is left.
		Assert.Equal(30, Application.targetFrameRate);
		Player.Execute("press Back");
		Player.Execute("press Interface");
		Player.Execute("press Autosave");
		Player.Execute("press Off");
		Assert.False(TimeManager.useAutosave);

		GameScene.Boot(keepData: true);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.False(TimeManager.useAutosave);
		Player.Execute("key F10");
		Player.Execute("press Options");
		Player.Execute("press Video");
		// Reading the menu button checks that the menu shows the kept value as well as the engine.
		ListButton framerate = Menu.Instance.videoPreferencesMenu.CategoryButtonWithObject(Preferences.PrefVideoKeyFramerate);
		Assert.Equal("30", ((CreateGameCategoryItem)framerate).valueLabel.text);
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void ARemappedControlIsKeptAcrossARestartUntilReset() {
		GameScene.Boot();
		Player.Execute("key F10");
		Player.Execute("press Options");
		Player.Execute("press Controls");
		Player.Execute("press Toggle Pause");
		Player.Execute("key P");
		// The listen overlay closes once a key is bound, which shows P was taken.
		Assert.False(Menu.Instance.controlsMenu.listenInterruptOverlay.activeSelf);

		GameScene.Boot(keepData: true);
		// Space no longer pauses after the restart; only the remapped P does.
		Player.Execute("key Space");
		Assert.False(TimeManager.isManuallyPaused);
		Player.Execute("key P");
		Assert.True(TimeManager.isManuallyPaused);

		// This P unpauses first, so the last check starts from a running game.
		Player.Execute("key P");
		Player.Execute("key F10");
		Player.Execute("press Options");
		Player.Execute("press Controls");
		Player.Execute("press Reset");
		GameScene.Boot(keepData: true);
		Player.Execute("key Space");
		// Space pauses again only if Reset restored the default binding and that was stored too.
		Assert.True(TimeManager.isManuallyPaused);
	}

	[Fact]
	public void TheTutorialMovesOnWhenTheBaseHasWoodForAHouse() {
		GameScene.Boot();
		foreach (string line in new[] { "key F10", "press Quit to Main Menu", "press Quit Without Saving", "press New Game", "press Create", "wait 2.5" }) {
			Player.Execute(line);
		}
		TutorialManager tutorial = GameManager.Instance.tutorialManager;
		Assert.True(tutorial.hasBuiltBase);
		Assert.Equal(TutorialState.GatherWood, tutorial.currentState);
		Assert.Equal("Gather Wood", Menu.Instance.tutorialPanel.headerText.text);

		// Wood for a house arriving at the base moves the tutorial on to building one.
		Building b = BuildingManager.Instance.buildings.GetList(BuildingType.Base)[0];
		// The inventory is changed directly, so the test sends the change notice itself.
		b.inventory.AddItem(ItemType.Wood, 5);
		b.OnInventoryChanged();
		Player.Execute("wait 3");
		Assert.Equal(TutorialState.BuildHouse, tutorial.currentState);
		Assert.Equal("Build a House", Menu.Instance.tutorialPanel.headerText.text);
		Assert.Null(Player.LastException);
	}
}
