using System.Collections.Generic;
using InControl;
using UnityEngine.UI;

/// <summary>
/// The context controls: the keys that act in the cursor's current mode, one line each, with the
/// key as currently bound. Hidden outside a game and when the context commands preference is off.
/// </summary>
public class ContextTipMenu : MenuPanel {
	public Text tipText;

	public void ShowForCurrentCursor() {
		if (GameState.InGame != GameManager.Instance.gameState || !Preferences.GetBoolValue(Preferences.PrefInterfaceKeyContextCommands)) {
			Hide();
			return;
		}
		GameActionSet a = c.userInput.gameActionSet;
		List<string> tips = new List<string>();
		string primary = TextDisplay.GetLabel(c.primaryAction.obj);
		if (CustomCursorMode.Build == c.primaryCursorMode || CustomCursorMode.BlockStructure == c.primaryCursorMode || CustomCursorMode.Pipe == c.primaryCursorMode) {
			primary = TextDisplay.Text("Build") + " " + primary;
		}
		AddTip(tips, a.PrimaryAction, primary);
		if (c.secondaryAction.isAssigned) {
			AddTip(tips, a.SecondaryAction, TextDisplay.GetLabel(c.secondaryAction.obj));
		}
		if (c.altAction.isAssigned) {
			AddTip(tips, a.AltCursor, TextDisplay.GetLabel(c.altAction.obj));
		}
		if (CustomCursorMode.Select != c.primaryCursorMode || c.IsSelectionRotateable()) {
			AddTip(tips, a.ObjectRotate, TextDisplay.Text("Rotate"));
		}
		if (c.IsSelectionDeletable()) {
			AddTip(tips, a.Delete, TextDisplay.Text("Delete"));
		}
		if (CustomCursorMode.Select != c.primaryCursorMode || c.selectedTarget.isAssigned) {
			AddTip(tips, a.Cancel, TextDisplay.Text("Cancel"));
		}
		tipText.text = string.Join("\n", tips);
		Show();
	}

	static void AddTip(List<string> tips, PlayerAction action, string label) {
		string key = string.Empty;
		foreach (BindingSource source in action.Bindings) {
			key = source.Name;
		}
		tips.Add(key + ": " + label);
	}
}
