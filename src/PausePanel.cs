/// <summary>
/// The "Paused" notice, shown while the game is paused (Menu.DisplayPause).
/// </summary>
public class PausePanel : MenuPanel {
}
