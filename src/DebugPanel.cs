using UnityEngine.UI;

/// <summary>
/// The admin's view (Menu.ShowCurrentDebug): whether admin mode is on and what the selected agent is doing.
/// </summary>
public class DebugPanel : MenuPanel {
	public Text stateText;

	void Update() {
		ItemAgent agent = c.selectedAgent;
		stateText.text = "Admin Mode " + (GameManager.Instance.creativeMode ? "On" : "Off") + (null == agent ? string.Empty : "\n" + agent + ": " + agent.moveState + " " + agent.currentBehavior);
	}
}
