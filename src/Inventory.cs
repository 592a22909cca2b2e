using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item slots of one owner. Slot rules live in ItemSlot and ItemSlotList. Changes here do not
/// notify the owner; callers call OnInventoryChanged themselves. Adding or testing space without a
/// slot filter never uses Output slots.
/// </summary>
public class Inventory : MonoBehaviour {
	public ItemSlotList itemSlotList;

	public bool canExpand;
	public bool consumesItems;
	public bool depositsToPlayer;
	public bool isOutputOnly;
	public bool isStorage;
	public bool usesSharedInventory;
	public ItemType singleItemType;

	// Recipe slots hold four cycles of each input and output.
	const int recipeCyclesHeld = 4;

	/// <summary>
	/// Starts with no slots. Adding an item no slot can take grows a storage slot until the owner
	/// turns canExpand off, as buildings do.
	/// </summary>
	public void Init() {
		itemSlotList = new ItemSlotList(this);
		canExpand = true;
	}

	public int totalItemCount {
		get { return itemSlotList.Count(); }
	}

	/// <summary>
	/// A fresh list of the held counts, built from the slots on each read.
	/// </summary>
	public ItemList itemList {
		get {
			ItemList list = new ItemList();
			foreach (ItemSlot slot in itemSlotList.itemSlots) {
				if (slot.itemCount > 0) {
					list.AddItem(slot.filledItemType, slot.itemCount);
				}
			}
			return list;
		}
	}

	public void AddItem(ItemType type, int count) {
		AddItem(type, count, SlotFilter.ExcludeOutput);
	}

	public void AddItem(ItemType type, int count, SlotFilter filter) {
		itemSlotList.AddItem(type, count, filter);
	}

	public void RemoveItem(ItemType itemType) {
		RemoveItem(itemType, 1);
	}

	public void RemoveItem(ItemType type, int value) {
		itemSlotList.RemoveItem(type, value);
	}

	/// <summary>
	/// Takes each listed count; a filter entry is taken from whatever held types match it.
	/// </summary>
	public void Subtract(ItemList list) {
		foreach (ItemCount needed in list.ItemCountList()) {
			int remaining = needed.count;
			foreach (ItemType held in UniqueOwnedItems()) {
				if (remaining <= 0) {
					break;
				}
				if (Item.MatchesFilter(held, needed.itemType)) {
					int taken = Math.Min(remaining, Count(held));
					RemoveItem(held, taken);
					remaining -= taken;
				}
			}
		}
	}

	/// <summary>
	/// Moves every held type (or those matching validItemTypes, when given) as far as the
	/// destination has room; what does not fit stays here.
	/// </summary>
	public void TransferAllPossible(Inventory destination, List<ItemType> validItemTypes) {
		foreach (ItemType type in UniqueOwnedItems()) {
			if (null != validItemTypes && !Item.MatchesFilterList(type, validItemTypes)) {
				continue;
			}
			int moved = Math.Min(Count(type), destination.RemainingItemCapacity(type));
			if (moved > 0) {
				RemoveItem(type, moved);
				destination.AddItem(type, moved);
			}
		}
	}

	/// <summary>
	/// Empties every slot; the slots themselves stay.
	/// </summary>
	public void Clear() {
		itemSlotList.EmptySlots();
	}

	/// <summary>
	/// Drops every slot, so the owner can lay out its default slots again.
	/// </summary>
	public void ResetToDefault() {
		itemSlotList.itemSlots.Clear();
	}

	public int Count() {
		return itemSlotList.Count();
	}

	public int Count(ItemType itemType) {
		return itemSlotList.Count(itemType);
	}

	public int CountFilter(ItemType filter) {
		int sum = 0;
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.itemCount > 0 && Item.MatchesFilter(slot.filledItemType, filter)) {
				sum += slot.itemCount;
			}
		}
		return sum;
	}

	public int CountList(List<ItemType> validItemTypes) {
		int sum = 0;
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.itemCount > 0 && Item.MatchesFilterList(slot.filledItemType, validItemTypes)) {
				sum += slot.itemCount;
			}
		}
		return sum;
	}

	public bool HasItemWithFilter(ItemType itemType) {
		return CountFilter(itemType) > 0;
	}

	public bool MeetsAgentFilterReqirement(ItemType filter) {
		return CountFilter(filter) > 0;
	}

	public bool CanAfford(ItemCount cost) {
		return CountFilter(cost.itemType) >= cost.count;
	}

	public bool CanSupplyItem(ItemType t) {
		return itemSlotList.CanSupplyItem(t);
	}

	public ItemType AnyItem() {
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.itemCount > 0) {
				return slot.filledItemType;
			}
		}
		return ItemType.None;
	}

	public ItemType AnyItemInList(List<ItemType> validItemTypes) {
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.itemCount > 0 && Item.MatchesFilterList(slot.filledItemType, validItemTypes)) {
				return slot.filledItemType;
			}
		}
		return ItemType.None;
	}

	public List<ItemType> UniqueOwnedItems() {
		List<ItemType> list = new List<ItemType>();
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.itemCount > 0 && !list.Contains(slot.filledItemType)) {
				list.Add(slot.filledItemType);
			}
		}
		return list;
	}

	/// <summary>
	/// The held type of each filled slot, else its designated type; unfilled open slots add
	/// nothing.
	/// </summary>
	public List<ItemType> UniqueDesignatedOrAvailableTypes() {
		List<ItemType> list = new List<ItemType>();
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			ItemType type = slot.itemCount > 0 ? slot.filledItemType : slot.designatedItemType;
			if (type != ItemType.None && !list.Contains(type)) {
				list.Add(type);
			}
		}
		return list;
	}

	/// <summary>
	/// Whether any non-Output slot is designated for the type, full or not; an expandable
	/// inventory takes anything.
	/// </summary>
	public bool IsCompatibleType(ItemType type) {
		if (canExpand) {
			return true;
		}
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.type != SlotType.Output && Item.MatchesFilter(type, slot.designatedItemType)) {
				return true;
			}
		}
		return false;
	}

	public bool HasSpaceForItem(ItemType itemType) {
		return HasSpaceForItem(itemType, 1);
	}

	public bool HasSpaceForItem(ItemType type, int desiredCount) {
		return HasSpaceForItem(type, desiredCount, SlotFilter.ExcludeOutput);
	}

	public bool HasSpaceForItem(ItemType carriedItem, int itemCount, SlotFilter slotFilter) {
		return RemainingItemCapacity(carriedItem, slotFilter) >= itemCount;
	}

	public int RemainingItemCapacity(ItemType type) {
		return RemainingItemCapacity(type, SlotFilter.ExcludeOutput);
	}

	public int RemainingItemCapacity(ItemType carriedItem, SlotFilter slotFilter) {
		return itemSlotList.RemainingItemCapacity(carriedItem, slotFilter);
	}

	/// <summary>
	/// Outputs land in non-Input slots, as Building.OnCrafted puts them.
	/// </summary>
	public bool HasSpaceForProductionOutput(List<ItemCount> outputs) {
		foreach (ItemCount ic in outputs) {
			if (!HasSpaceForItem(ic.itemType, ic.count, SlotFilter.ExcludeInput)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Raw capacity of the slots holding the type, or empty and designated for it.
	/// </summary>
	public int RawCapacityForItem(ItemType itemType) {
		int capacity = 0;
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.filledItemType == itemType || (slot.filledItemType == ItemType.None && Item.MatchesFilter(itemType, slot.designatedItemType))) {
				capacity += slot.rawCapacity;
			}
		}
		return capacity;
	}

	public int SlotCount() {
		return itemSlotList.SlotCount();
	}

	public ItemSlot SlotAtIndex(int i) {
		return itemSlotList.SlotAtIndex(i);
	}

	/// <summary>
	/// Takes the saved slots into a list of its own, since saving hands out the live list.
	/// </summary>
	public void InitializeFromSlots(List<ItemSlot> inventory) {
		itemSlotList.itemSlots = null == inventory ? new List<ItemSlot>() : new List<ItemSlot>(inventory);
	}

	public void CreateItemSlot(SlotType slotType, ItemType itemType, int value) {
		itemSlotList.AddSlot(new ItemSlot(slotType, itemType, value));
	}

	public void CreateStorageSlots(int slotCount, int capacity) {
		for (int i = 0; i < slotCount; i++) {
			CreateItemSlot(SlotType.Storage, ItemType.None, capacity);
		}
	}

	/// <summary>
	/// Grows the storage slots to at least this capacity and adds open ones up to slotCount;
	/// nothing shrinks.
	/// </summary>
	public void ExpandStorage(int slotCount, int capacity) {
		int storageSlots = 0;
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.type != SlotType.Storage) {
				continue;
			}
			storageSlots++;
			if (slot.rawCapacity < capacity) {
				slot.rawCapacity = capacity;
				slot.itemCapacity = capacity;
			}
		}
		if (storageSlots < slotCount) {
			CreateStorageSlots(slotCount - storageSlots, capacity);
		}
	}

	public void CreateAgentSlot(ItemType itemType, int value) {
		CreateItemSlot(SlotType.WorkerTransport, itemType, value);
	}

	public void CreateResourceWithCapacity(ItemType type, int amount) {
		CreateItemSlot(SlotType.Resource, type, amount);
	}

	/// <summary>
	/// One slot per cost item still to be delivered; gold and population are paid by the player.
	/// </summary>
	public void CreateConstructionSlots(ItemList cost) {
		foreach (ItemCount ic in cost.ItemCountList()) {
			if (IsStocked(ic.itemType)) {
				CreateItemSlot(SlotType.Construction, ic.itemType, ic.count);
			}
		}
	}

	/// <summary>
	/// Lays out Input and Output slots for the recipe's stocked items, then puts back what was
	/// held as far as it fits; the rest is lost. A filter gets one-item slots, so each can hold a
	/// different matching item, unless it is a conversion filter.
	/// </summary>
	public void ReconfigureSlotsFromRecipe(Recipe activeRecipe) {
		List<ItemCount> held = itemList.ItemCountList();
		itemSlotList.itemSlots.Clear();
		AddRecipeSlots(SlotType.Input, activeRecipe.cachedInput);
		AddRecipeSlots(SlotType.Output, activeRecipe.cachedOutput);
		foreach (ItemCount ic in held) {
			int fits = Math.Min(ic.count, RemainingItemCapacity(ic.itemType, SlotFilter.None));
			if (fits > 0) {
				AddItem(ic.itemType, fits, SlotFilter.None);
			}
		}
	}

	void AddRecipeSlots(SlotType slotType, List<ItemCount> counts) {
		foreach (ItemCount ic in counts) {
			if (!IsStocked(ic.itemType)) {
				continue;
			}
			int capacity = ic.count * recipeCyclesHeld;
			ItemSlot slot = new ItemSlot(slotType, ic.itemType, capacity);
			if (Item.IsFilter(ic.itemType) && !slot.isFilterConversion) {
				for (int i = 0; i < capacity; i++) {
					CreateItemSlot(slotType, ic.itemType, 1);
				}
			} else {
				itemSlotList.AddSlot(slot);
			}
		}
	}

	// Gold, utility, upgrade, agent and conveyor items never sit in a building's slots, nor
	// research while it goes straight to the player.
	static bool IsStocked(ItemType type) {
		return type != ItemType.Gold && !Item.IsUtility(type) && !Item.IsUpgrade(type)
			&& !Item.IsItemAgent(type) && !Item.IsConveyor(type)
			&& !(Item.IsResearch(type) && GameManager.researchAddedImmediately);
	}

	/// <summary>
	/// Fills every slot designated for a concrete item, or a conversion filter, to its raw
	/// capacity.
	/// </summary>
	public void FillDesignatedSlotsToCapacity() {
		foreach (ItemSlot slot in itemSlotList.itemSlots) {
			if (slot.designatedItemType == ItemType.None || (Item.IsFilter(slot.designatedItemType) && !slot.isFilterConversion)) {
				continue;
			}
			slot.SetFillTypeAndCapacity(slot.designatedItemType);
			slot.itemCount = slot.rawCapacity;
		}
	}
}
