using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemTooltipPanel : MenuPanel {
	public void ShowItem(ItemType itemType) { }
}
