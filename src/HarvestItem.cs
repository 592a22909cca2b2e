using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HarvestItem : PickUpItem {
	public void ConfigureHarvest(ItemType itemType, NavData initialHarvestNode) { }
	public void ConfigureHarvestFromUnspecified(List<ItemType> harvestTypes, GridPos position) { }
}
