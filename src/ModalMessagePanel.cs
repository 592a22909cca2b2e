using UnityEngine.UI;

/// <summary>
/// A message with an OK button; OK closes it and runs the menu function it was given.
/// </summary>
public class ModalMessagePanel : MenuPanel {
	public Text messageText;

	MenuFunction onOK;

	public void ShowOKMessage(string message, MenuFunction onOK) {
		messageText.text = message;
		this.onOK = onOK;
		Show();
	}

	public void OnOKPressed() {
		Hide();
		Menu.Instance.basicMenu.ExecuteFunction(onOK);
	}

	public override MenuClassification IsModal() {
		return MenuClassification.ModalPermanent;
	}
}
