using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventoryItem {
	public void LoadEmpty() { }
	public void LoadEmptyDesignatedItem(ItemType designatedItemType) { }
	public void LoadItem(ItemType filledItemType, int itemCount) { }
}
