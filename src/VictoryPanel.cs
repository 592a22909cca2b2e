/// <summary>
/// Shown when a teleportation completes (GameManager.OnCompletedTeleportation); the game stays paused while it shows.
/// </summary>
public class VictoryPanel : MenuPanel {
}
