using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build panel's cost line: what the held object costs, tinted by what the player can pay, and
/// for a dragged pipe run the number of new cells it charges for.
/// </summary>
public class ActionStatusBar : MonoBehaviour {
	public CostGrid costGrid;
	public Text countText;

	public void LoadStructureCount(StructureType type, int count) {
		LoadCost(Crafting.GetStructureCost(type).MultipliedList(count));
		countText.text = count > 1 ? "x" + count : string.Empty;
	}

	public void LoadCost(ItemList cost) {
		gameObject.SetActive(true);
		costGrid.Clear();
		costGrid.LoadPlayerCost(cost);
		costGrid.UpdatePlayerAffordability();
		countText.text = string.Empty;
	}
}
