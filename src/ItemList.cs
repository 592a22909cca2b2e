using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemList {
	public ItemList(params ItemCount[] counts) { }
	public void AddItem(ItemType itemType, int value) { }
	public void AddItemCount(ItemCount itemCount) { }
	public void AddList(List<ItemCount> list) { }
	public void Clear() { }
	public int Count(ItemType researchType) { return default; }
	public int CountFilter(ItemType itemType) { return default; }
	public List<ItemCount> /*guess: List or IEnumerable*/ ItemCountList() { return default; }
	public ItemList MinusGold() { return default; }
	public ItemList MultipliedList(int changeAmount) { return default; }
	public void RemoveAll(ItemType type) { }
	public Dictionary<ItemType, int> items;
}
