using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryGridItem : GridItem {
	public void LoadItemSlot(ItemSlot itemSlot) { }
	public BehaviorTarget /*guess: assigned Building and Market*/ parentBuilding;
}
