/// <summary>
/// The help guide. It pauses the game while open (Menu.AssessMenuPauseState) and closes on Escape.
/// </summary>
public class GuideMenu : MenuPanel {
	public override MenuClassification IsModal() {
		return MenuClassification.ModalDismissable;
	}
}
