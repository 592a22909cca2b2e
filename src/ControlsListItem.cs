using UnityEngine.UI;

/// <summary>
/// A row of the controls menu: the action's name, and the key bound to it in keyLabel.
/// </summary>
public class ControlsListItem : ListButton {
	public Text keyLabel;
}
