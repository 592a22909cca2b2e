using UnityEngine;
using Xunit;

public class BootTests {
	[Fact]
	public void SceneBootsIntoTheGame() {
		GameScene.Boot();
		Assert.Null(Player.LastException);
		Assert.NotNull(MaterialManager.Instance);
		Assert.NotNull(IconManager.Instance);
		Assert.NotNull(PrefabManager.Instance);
		Assert.NotNull(TileHighlightManager.Instance);
		Assert.NotNull(MusicPlayer.Instance);
		Assert.NotNull(BlockManager.Instance);
		Assert.NotNull(BuildingManager.Instance);
		Assert.NotNull(AgentManager.Instance);
		Assert.NotNull(NavManager.Instance);
		Assert.NotNull(CameraManager.Instance.gameCamera);
		Assert.Same(CustomCursor.Instance.userInput, CustomCursor.Instance.GetComponent<UserInput>());
		Assert.Equal(GameState.InGame, GameManager.Instance.gameState);
		Assert.False(GameManager.Instance.isLoading);
		Menu menu = Menu.Instance;
		Assert.True(menu.hotbarPanel.IsVisible());
		Assert.True(menu.buildActionPanel.IsVisible());
		Assert.True(menu.inventoryPanel.IsVisible());
		Assert.False(menu.basicMenu.IsVisible());
		Assert.Equal(CustomCursorMode.Select, CustomCursor.Instance.primaryCursorMode);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(100f, PlayerPrefs.GetFloat("PrefAudioMasterVolume"));
	}

	[Fact]
	public void CursorFindsTheColliderUnderTheMouse() {
		GameScene.Boot();
		GameObject cart = new GameObject("Cart");
		cart.layer = Scene.AgentLayer;
		cart.transform.position = CameraManager.Instance.transform.position;
		cart.AddComponent<BoxCollider>();
		CustomCursor cursor = CustomCursor.Instance;
		Player.Execute("point " + cart.transform.position.x + " " + cart.transform.position.y + " " + cart.transform.position.z);
		Assert.Same(cart, cursor.cursorHitObject);
		Assert.Equal(1f, cursor.cursorHitNormal.magnitude, 3);

		// Tools and building aim past agents.
		cursor.primaryAction.Assign(CursorTool.BlockUp);
		Player.Execute("frames 1");
		Assert.Null(cursor.cursorHitObject);
		cart.layer = 0;
		Player.Execute("frames 1");
		Assert.Same(cart, cursor.cursorHitObject);
	}
}
