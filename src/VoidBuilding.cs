/*
 * Starts production by consuming one unit of the first unique item in its inventory, if the game
 * manager reports shared resources for the active recipe. Otherwise, or with an empty inventory,
 * it is input-starved.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoidBuilding : Building {

	public override void CalcProductionState() {
		if (!GameManager.Instance.HasSharedResourcesForRecipe(activeRecipeType)) {
			productionState = ProductionState.InputStarved;
			return;
		}

		var uniqueItems = inventory.UniqueOwnedItems ();
		for (int i = 0; i < uniqueItems.Count; i++) {
			ItemType itemType = uniqueItems [i];
			ConsumeAndBeginProduction (
				new List<ItemCount> { 
					new ItemCount(itemType, 1)}, 
				null, 
				this);
			return;
        }
		productionState = ProductionState.InputStarved;
	}
}
