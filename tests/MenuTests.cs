/*
 * Drives the menus after a scene boot through Player key and button commands. It checks
 * visibility, the active modal menu, TimeManager's pause flags and the basic menu's title. Options
 * only changes the basic menu's title, Controls hides it for a separate menu, and each Back
 * returns one level.
 */
using Xunit;

public class MenuTests {
	[Fact]
	public void GameMenuOpensPausesAndReturnsToGame() {
		GameScene.Boot();
		Menu menu = Menu.Instance;
		Player.Execute("key F10");
		Assert.True(menu.basicMenu.IsVisible());
		Assert.Same(menu.basicMenu, menu.activeModalMenu);
		// Opening the game menu sets the menu pause without any manual pause.
		Assert.True(TimeManager.isMenuPaused);
		Assert.Equal("Game Menu", menu.basicMenu.titleText.text);

		Player.Execute("press Options");
		Assert.Equal("Options", menu.basicMenu.titleText.text);
		Player.Execute("press Controls");
		Assert.True(menu.controlsMenu.IsVisible());
		Assert.False(menu.basicMenu.IsVisible());
		// The menu pause holds while the controls menu replaces the basic one.
		Assert.True(TimeManager.isMenuPaused);
		Player.Execute("press Back");
		Assert.Equal("Options", menu.basicMenu.titleText.text);
		Player.Execute("press Back");
		Assert.Equal("Game Menu", menu.basicMenu.titleText.text);

		Player.Execute("press Return To Game");
		Assert.False(menu.basicMenu.IsVisible());
		// Returning to the game clears the active modal menu and lifts the menu pause.
		Assert.Null(menu.activeModalMenu);
		Assert.False(TimeManager.isMenuPaused);
		Assert.Null(Player.LastException);
	}

	[Fact]
	public void SpacePausesAndEscapeOpensThenClosesTheMenu() {
		GameScene.Boot();
		Menu menu = Menu.Instance;
		Player.Execute("key Space");
		// Space toggles the manual pause and the pause panel together; a second press clears both.
		Assert.True(TimeManager.isManuallyPaused);
		Assert.True(menu.pausePanel.IsVisible());
		Player.Execute("key Space");
		Assert.False(TimeManager.isPaused);
		Assert.False(menu.pausePanel.IsVisible());

		// Z cancels without reaching the game menu; Escape opens it, and a second Escape closes it.
		Player.Execute("key Z");
		Assert.False(menu.basicMenu.IsVisible());
		Player.Execute("key Escape");
		Assert.True(menu.basicMenu.IsVisible());
		// Space can't lift a menu pause.
		Player.Execute("key Space");
		// Inside the menu, Space does not set the manual pause. Closing the menu with Escape
		// leaves nothing paused.
		Assert.False(TimeManager.isManuallyPaused);
		Player.Execute("key Escape");
		Assert.False(menu.basicMenu.IsVisible());
		Assert.False(TimeManager.isPaused);
	}

	[Fact]
	public void ExitAsksToSaveAnUnsavedGameThenQuits() {
		GameScene.Boot();
		Menu menu = Menu.Instance;
		// A freshly booted game counts as unsaved, which is why Exit queues the
		// exit-without-saving confirmation instead of quitting.
		Assert.True(GameManager.Instance.isSaveFileStale);
		Player.Execute("key F10");
		Player.Execute("press Exit");
		Assert.Equal(MenuFunction.ExitWithoutSaving, menu.basicMenu.queuedMenuFunction);
		Player.Execute("press Cancel");
		// Cancel drops the queued confirmation and returns to the game menu.
		Assert.Equal("Game Menu", menu.basicMenu.titleText.text);
		Player.Execute("press Exit");
		// The final press, which quits, is asserted to make Execute return false.
		Assert.False(Player.Execute("press Exit Without Saving"));
	}

	[Fact]
	public void OutputLogMessageReturnsToOptions() {
		GameScene.Boot();
		Menu menu = Menu.Instance;
		Player.Execute("key F10");
		Player.Execute("press Options");
		Player.Execute("press Show Output Log Location");
		Assert.True(menu.modalMessagePanel.IsVisible());
		// The message panel opens over the options and starts with the log label. OK closes it and
		// returns to Options, not to the game menu.
		Assert.StartsWith("Output log: ", menu.modalMessagePanel.messageText.text);
		Player.Execute("press OK");
		Assert.False(menu.modalMessagePanel.IsVisible());
		Assert.Equal("Options", menu.basicMenu.titleText.text);
	}
}
