using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A line at the top of the player's inventory: a label and its value (gold, population).
/// </summary>
public class PlayerInventoryHeaderItem : MonoBehaviour {
	public Text labelText;
	public Text valueText;

	public void Load(string label, string value) {
		labelText.text = label;
		valueText.text = value;
	}
}
