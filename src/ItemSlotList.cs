/*
 * Holds an inventory's ordered slots and moves item counts into and out of them. AddItem and
 * RemoveItem work in rounds: each round asks a private picker for one slot and moves as much as
 * that slot allows. The query methods scan every slot through the ItemSlot acceptance and
 * provision checks. Slots with a conversion filter store their designated type in scaled units,
 * and both the add path and the capacity path account for that scaling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of item slots belonging to a parent inventory.
/// </summary>
#pragma warning disable 0618
[Serializable]
public class ItemSlotList {
	/// <summary>
	/// Slot order matters: adding prefers the first matching slot that already holds items, while
	/// removing drains the last matching nonempty slot.
	/// </summary>
	public List<ItemSlot> itemSlots;
	/// <summary>
	/// Read only for canExpand, which decides whether AddItem may append a new storage slot when no
	/// slot accepts the item.
	/// </summary>
	private Inventory parentInventory;
	
	public ItemSlotList(Inventory parent)
	{
		this.itemSlots = new List<ItemSlot> ();
		this.parentInventory = parent;
	}
	/// <summary>
	/// Totals units across all slots regardless of type; conversion slots contribute scaled units,
	/// since AddItem stores transfer times valuePerUnit.
	/// </summary>
	public int Count()
	{
		int sum = 0;
		for (int i = 0; i < itemSlots.Count; i++) {
			sum += itemSlots[i].itemCount;
		}
		return sum;
	}
	public int SlotCount(){
		return this.itemSlots.Count;
	}
	public ItemSlot SlotAtIndex(int index){
		return this.itemSlots [index];
	}
	/// <summary>
	/// Matches on filledItemType exactly, so items added through a conversion slot count under that
	/// slot's designated type, not the type passed to AddItem.
	/// </summary>
	public int Count(ItemType itemType)
	{
		int sum = 0;
		for (int i = 0; i < itemSlots.Count; i++) {
			if (itemSlots [i].filledItemType == itemType) {
				sum += itemSlots [i].itemCount;
			}
		}
		return sum;
	}
	/// <summary>
	/// True as soon as any slot would take the type now, with output slots left out through
	/// SlotFilter.ExcludeOutput.
	/// </summary>
	public bool IsDefaultItemTarget(ItemType type)
	{
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot slot = itemSlots [i];
			if (slot.CanCurrentlyAccept (type, SlotFilter.ExcludeOutput))
				return true;
		}
		return false;
	}
	public bool ShowInHighlightPanel()
	{
		return true;
	}
	/// <summary>
	/// Returns the type held by the first nonempty slot whose content passes Item.MatchesFilter
	/// against filter, or ItemType.None when no slot qualifies.
	/// </summary>
	public ItemType UnspecifiedItemInInventory(ItemType filter)
	{
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot slot = itemSlots [i];
			if (slot.itemCount > 0 && Item.MatchesFilter(slot.filledItemType, filter)) {
				return slot.filledItemType;
			}
		}
		return ItemType.None; //not available
	}
	/// <summary>
	/// There is no return value, so units that cannot be placed are lost with only a log message;
	/// RemainingItemCapacity reports the room beforehand.
	/// </summary>
	public void AddItem(ItemType type, int count, SlotFilter slotFilter)
	{
		int remainingCount = count;
		while (remainingCount > 0) {
			ItemSlot targetSlot = PrioritySlotToAddItem (type, count, slotFilter);
			if (targetSlot == null) {
				Debug.LogError ("Unable to add item " + type + "...null target slot");
				// With no accepting slot, an expandable inventory appends a fresh storage slot and
				// continues; otherwise the remaining units are dropped.
				if (this.parentInventory.canExpand) {
					targetSlot = new ItemSlot (SlotType.Storage, ItemType.None, 1000);
					this.itemSlots.Add (targetSlot);
				} else {
					return;
				}
			}

			//transfer some items
			ItemType targetItemType = type;
			int valuePerUnit = 1;
			// A conversion slot stores its designated type and counts each incoming item as
			// valuePerUnit units; a zero value is forced to 1 so the division below cannot divide
			// by zero.
			if (targetSlot.isFilterConversion) {
				valuePerUnit = Item.ConvertedFilterValue (type, targetSlot.designatedItemType);
				targetItemType = targetSlot.designatedItemType;
				if (valuePerUnit == 0) {
					Debug.LogError ("! Unexpected 0 fuel value for item " + type);
					valuePerUnit = 1;
				}
			}

			// Integer division gives the whole items that fit: remainingCapacity 10 with
			// valuePerUnit 3 gives capacity 3, and those 3 items add 9 to itemCount.
			int capacity = targetSlot.remainingCapacity / valuePerUnit;
			if (capacity == 0) {
				// When not even one item fits, a filter slot still takes one item past its
				// capacity if GameManager.allowFilterOverflow is set.
				if (GameManager.allowFilterOverflow && Item.IsFilter (targetSlot.designatedItemType)) {
					//overflow exists for convenience with exchangeables
					capacity = 1;
				}
			}

			int transfer = Math.Min (remainingCount, capacity);
			targetSlot.itemCount += transfer * valuePerUnit;
			remainingCount -= transfer;

			//match the slots to the type
			if (targetSlot.filledItemType != targetItemType) {
				targetSlot.SetFillTypeAndCapacity (targetItemType);
			}

			// Ends the loop when the chosen slot accepts but has no room, since further rounds
			// would make no progress.
			if (transfer <= 0) {
				Debug.LogError ("Unexpected error transferring item " + type);
				return;
			}
		}
	}
	/// <summary>
	/// Removes in rounds starting from the last matching slot; a slot brought to zero is reset to
	/// ItemType.None, and a shortfall is logged after removing whatever exists.
	/// </summary>
	public void RemoveItem(ItemType type, int count)
	{
		int remainingCount = count;
		while (remainingCount > 0) {
			ItemSlot targetSlot = HighestPriorityRemoveSlot (type);
			if (targetSlot == null) {
				Debug.LogError ("Unable to find valid slot for item:"+type);
				return;
			}
			//transfer some items
			int transfer = Math.Min (remainingCount, targetSlot.itemCount);
			targetSlot.itemCount -= transfer;
			remainingCount -= transfer;

			if (targetSlot.itemCount == 0) {
				targetSlot.SetFillTypeAndCapacity (ItemType.None);
			}
			if (transfer <= 0) {
				Debug.LogError ("Unexpected error transferring item " + type);
				return;
			}
		}
	}
	/// <summary>
	/// Keeps overwriting while scanning the whole list, so the result is the last nonempty slot
	/// holding exactly this type.
	/// </summary>
	private ItemSlot HighestPriorityRemoveSlot(ItemType type)
	{
		ItemSlot prioritySlot = null;
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot thisSlot = itemSlots [i];
			if (thisSlot.filledItemType == type ) {
				if (thisSlot.itemCount > 0) {
					prioritySlot = thisSlot;
				}
			}
		}
		return prioritySlot;
	}
	/// <summary>
	/// The first accepting slot that already holds items wins, stacking onto existing piles;
	/// failing that, the first accepting empty slot is used; null if no slot accepts.
	/// </summary>
	private ItemSlot PrioritySlotToAddItem(ItemType type, int count, SlotFilter slotFilter)
	{
		ItemSlot prioritySlot = null;
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot thisSlot = itemSlots [i];
			if (thisSlot.CanCurrentlyAccept(type, slotFilter)) {
				if (thisSlot.itemCount > 0)
					return thisSlot;
				if (prioritySlot == null)
					prioritySlot = thisSlot;
			}
		}
		return prioritySlot;
	}
	public void EmptySlots()
	{
		for (int i = 0; i < itemSlots.Count; i++) {
			itemSlots [i].itemCount = 0;
			itemSlots [i].filledItemType = ItemType.None;
		}
	}
	public void AddSlot(ItemSlot slot)
	{
		itemSlots.Add (slot);
	}
	/// <summary>
	/// Needs only one providing slot, so it says nothing about how many units are available.
	/// </summary>
	public bool CanSupplyItem(ItemType itemType)
	{
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot slot = itemSlots [i];
			if (slot.CanCurrentlyProvide(itemType)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Conversion slots count their free raw space divided by valuePerUnit, rounded down: raw 100,
	/// holding 90, value 4 gives 2. A zero valuePerUnit adds nothing here, while AddItem treats it
	/// as 1.
	/// </summary>
	public int RemainingItemCapacity(ItemType type, SlotFilter slotFilter)
	{
		int capacity = 0;
		foreach (ItemSlot slot in itemSlots) {
			if(slot.CanCurrentlyAccept(type, slotFilter)) {
				if (slot.isFilterConversion) {
					int valuePerUnit = Item.ConvertedFilterValue (type, slot.designatedItemType);
					int spaceRemainingInSlot = slot.rawCapacity - slot.itemCount;
					if (valuePerUnit > 0) {
						capacity += spaceRemainingInSlot / valuePerUnit;
					} else {
						Debug.LogError ("Tried to test capacity on filter slot for non-filter item " + type);
					}
				} else {
					capacity += slot.remainingCapacity;
				}
			}
		}
		return capacity;
	}
}
#pragma warning restore 0618
