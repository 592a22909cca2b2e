using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemTooltipPanel {
	public void Hide() { }
	public void ShowItem(ItemType itemType) { }
}
