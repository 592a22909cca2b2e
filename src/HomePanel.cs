/// <summary>
/// The welcome screen's backdrop around the main menu; shown with it and hidden when a game begins.
/// </summary>
public class HomePanel : MenuPanel {
}
