/*
 * Boots the scene and checks it reaches play with no exception: loading over, hotbar, build-action
 * and inventory panels up, basic menu hidden, select cursor, master volume 100.
 */
using UnityEngine;
using Xunit;

public class BootTests {
	[Fact]
	public void SceneBootsIntoTheGame() {
		GameScene.Boot();
		Assert.Null(Player.LastException);
		Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
		Assert.False(GameManager.Instance.isLoading);
		Menu menu = Menu.Instance;
		Assert.True(menu.hotbarPanel.IsVisible());
		Assert.True(menu.buildActionPanel.IsVisible());
		Assert.True(menu.inventoryPanel.IsVisible());
		Assert.False(menu.basicMenu.IsVisible());
		Assert.Equal(CustomCursorMode.Select, CustomCursor.Instance.primaryCursorMode);
		Assert.Equal(100f, PlayerPrefs.GetFloat("PrefAudioMasterVolume"));
	}
}
