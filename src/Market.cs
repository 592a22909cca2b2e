using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Market : BehaviorTarget {
	public static int MaxMarketPath;
	public static int MaxMarketRadius;
	public Dictionary<ItemType, ItemSlot> phantomSlots;
}
