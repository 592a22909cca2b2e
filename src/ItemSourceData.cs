using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemSourceData {
	public List<ItemSlot> inventory;
	public ItemType item;
	public uint targetID;
}
