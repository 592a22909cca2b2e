using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour {
	public void AddItem(ItemType type, int count) { }
	public void AddItem(ItemType type, int count, SlotFilter filter) { }
	public ItemType AnyItem() { return default; }
	public ItemType AnyItemInList(List<ItemType> validItemTypes) { return default; }
	public bool CanAfford(ItemCount cost) { return default; }
	public bool CanSupplyItem(ItemType t) { return default; }
	public void Clear() { }
	public int Count(ItemType itemType) { return default; }
	public int Count() { return default; }
	public int CountFilter(ItemType value) { return default; }
	public int CountList(List<ItemType> validItemTypes) { return default; }
	public void CreateAgentSlot(ItemType itemType, int value) { }
	public void CreateConstructionSlots(ItemList /*guess*/ cost) { }
	public void CreateItemSlot(SlotType slotType, ItemType itemType, int value) { }
	public void CreateResourceWithCapacity(ItemType type, int amount) { }
	public void CreateStorageSlots(int value, int value2) { }
	public void ExpandStorage(int value, int value2) { }
	public void FillDesignatedSlotsToCapacity() { }
	public bool HasItemWithFilter(ItemType itemType) { return default; }
	public bool HasSpaceForItem(ItemType carriedItem, int itemCount, SlotFilter slotFilter) { return default; }
	public bool HasSpaceForItem(ItemType itemType) { return default; }
	public bool HasSpaceForItem(ItemType type, int desiredCount) { return default; }
	public bool HasSpaceForProductionOutput(List<ItemCount> outputs) { return default; }
	public void Init() { }
	public void InitializeFromSlots(List<ItemSlot> inventory) { }
	public bool IsCompatibleType(ItemType type) { return default; }
	public bool MeetsAgentFilterReqirement(ItemType value) { return default; }
	public int RawCapacityForItem(ItemType itemType) { return default; }
	public void ReconfigureSlotsFromRecipe(Recipe activeRecipe) { }
	public int RemainingItemCapacity(ItemType carriedItem, SlotFilter slotFilter) { return default; }
	public int RemainingItemCapacity(ItemType type) { return default; }
	public void RemoveItem(ItemType itemType) { }
	public void RemoveItem(ItemType type, int value) { }
	public void ResetToDefault() { }
	public ItemSlot SlotAtIndex(int i) { return default; }
	public int SlotCount() { return default; }
	public void Subtract(ItemList itemList) { }
	public void TransferAllPossible(Inventory destination, object /*unknown: only null passed*/ obj) { }
	public List<ItemType> UniqueDesignatedOrAvailableTypes() { return default; }
	public List<ItemType> UniqueOwnedItems() { return default; }
	public bool canExpand;
	public bool consumesItems;
	public bool depositsToPlayer;
	public bool isOutputOnly;
	public bool isStorage;
	public ItemList /*guess*/ itemList;
	public ItemSlotList /*guess*/ itemSlotList;
	public ItemType singleItemType;
	public int totalItemCount;
	public bool usesSharedInventory;
}
