using UnityEngine.UI;

/// <summary>
/// Shows the power network of the hovered conduit: what its producers give, what its consumers
/// ask for and the share of that met. The figures follow the network each frame.
/// </summary>
public class PowerNetworkInspectorPanel : MenuPanel {
	public Text headerText;
	public Text producedText;
	public Text requestedText;
	public Text fulfillmentText;

	PowerNetwork network;

	void Update() {
		Refresh();
	}

	public void ShowNetwork(PowerNetwork parentPowerNetwork) {
		network = parentPowerNetwork;
		if (null == network) {
			Hide();
			return;
		}
		Show();
		Refresh();
	}

	void Refresh() {
		if (null == network) {
			return;
		}
		headerText.text = TextDisplay.LabelForStructureType(network.conduitType) + " Network";
		producedText.text = "Produced " + network.totalPowerProduced + " (" + network.producers.Count + " producers)";
		requestedText.text = "Requested " + network.totalPowerRequested + " (" + network.consumers.Count + " consumers)";
		fulfillmentText.text = "Fulfilled " + TextDisplay.Percent(network.fulfillmentPercent);
	}
}
