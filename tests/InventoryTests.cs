/*
 * Exercises Inventory and ItemList as bare objects with no scene: capacity across storage,
 * designated and filter slots, subtraction by filter, transfers between inventories and slot
 * layouts taken from a recipe. NewInventory calls Init before anything else and turns canExpand
 * off, so slots change only where a test asks for it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InventoryTests {
	static Inventory NewInventory() {
		Inventory inventory = new GameObject().AddComponent<Inventory>();
		inventory.Init();
		inventory.canExpand = false;
		return inventory;
	}

	[Fact]
	public void StorageAndDesignatedSlotsFillToCapacity() {
		Inventory inv = NewInventory();
		// A designated gold slot with capacity int.MaxValue comes first, then two storage slots of
		// 10 each.
		inv.CreateItemSlot(SlotType.Storage, ItemType.Gold, int.MaxValue);
		inv.CreateStorageSlots(2, 10);

		// The 15 wood spread across both storage slots as 10 and 5, while the 100 gold go to the
		// gold slot.
		inv.AddItem(ItemType.Wood, 15);
		inv.AddItem(ItemType.Gold, 100);
		Assert.Equal(15, inv.Count(ItemType.Wood));
		Assert.Equal(100, inv.Count(ItemType.Gold));
		Assert.Equal(115, inv.totalItemCount);
		// The gold slot takes only gold, and a slot holding wood takes no stone.
		Assert.Equal(5, inv.RemainingItemCapacity(ItemType.Wood));
		Assert.False(inv.HasSpaceForItem(ItemType.Wood, 6));
		Assert.False(inv.HasSpaceForItem(ItemType.Stone));

		// After expanding, 45 wood room plus the 15 held makes 60, which is three storage slots of
		// 20. Together with the untouched gold slot, that gives the four slots counted.
		inv.ExpandStorage(4, 20);
		Assert.Equal(4, inv.SlotCount());
		Assert.Equal(int.MaxValue, inv.SlotAtIndex(0).rawCapacity);
		Assert.Equal(45, inv.RemainingItemCapacity(ItemType.Wood));

		// Clear empties every slot but keeps the slots themselves.
		inv.Clear();
		Assert.Equal(0, inv.totalItemCount);
		Assert.Equal(4, inv.SlotCount());
	}

	[Fact]
	public void FiltersConversionAndOutputSlots() {
		Inventory inv = NewInventory();
		// The fuel-filter input slot holds 20 fuel units; the output slot holds 2 planks.
		inv.itemSlotList.AddSlot(new ItemSlot(SlotType.Input, ItemType.FilterFuel, 20));
		inv.itemSlotList.AddSlot(new ItemSlot(SlotType.Output, ItemType.Plank, 2));

		// Coal is worth 4 fuel units in the conversion slot.
		inv.AddItem(ItemType.Coal, 3);
		// 3 coal at 4 units each is 12 fuel. That leaves 8 units, which is room for 2 more coal.
		Assert.Equal(12, inv.Count(ItemType.FilterFuel));
		Assert.Equal(2, inv.RemainingItemCapacity(ItemType.Coal));
		Assert.True(inv.IsCompatibleType(ItemType.Wood));

		// Deliveries never go into Output slots; production output does.
		Assert.False(inv.IsCompatibleType(ItemType.Plank));
		Assert.False(inv.HasSpaceForItem(ItemType.Plank));
		List<ItemCount> output = new List<ItemCount> { new ItemCount(ItemType.Plank, 2) };
		// The output slot starts empty, so 2 planks fit. Once 2 planks are added outside the input
		// slots it is full, and the same check fails.
		Assert.True(inv.HasSpaceForProductionOutput(output));
		inv.AddItem(ItemType.Plank, 2, SlotFilter.ExcludeInput);
		Assert.False(inv.HasSpaceForProductionOutput(output));
		// An output slot can hand its items on; the fuel input slot cannot.
		Assert.True(inv.CanSupplyItem(ItemType.Plank));
		Assert.False(inv.CanSupplyItem(ItemType.FilterFuel));
	}

	[Fact]
	public void SubtractTakesFilterEntriesFromMatchingItems() {
		Inventory inv = NewInventory();
		inv.CreateStorageSlots(3, 10);
		inv.AddItem(ItemType.Grain, 2);
		inv.AddItem(ItemType.Bread, 3);
		inv.AddItem(ItemType.Wood, 4);

		// Gold is removed with MinusGold before subtracting. Grain 2 plus bread 3 make 5 worker
		// food, enough for the filter cost of 4.
		ItemList cost = new ItemList(new ItemCount(ItemType.Gold, 5), new ItemCount(ItemType.FilterWorkerFood, 4), new ItemCount(ItemType.Wood, 1));
		Assert.True(inv.CanAfford(new ItemCount(ItemType.FilterWorkerFood, 5)));
		inv.Subtract(cost.MinusGold());
		// The grain is gone and one bread remains, which is why only bread and wood are still
		// owned.
		Assert.Equal(1, inv.CountFilter(ItemType.FilterWorkerFood));
		Assert.Equal(3, inv.Count(ItemType.Wood));
		Assert.Equal(new List<ItemType> { ItemType.Bread, ItemType.Wood }, inv.UniqueOwnedItems());
	}

	[Fact]
	public void TransferAllPossibleLeavesWhatDoesNotFit() {
		Inventory source = NewInventory();
		source.CreateStorageSlots(2, 20);
		source.AddItem(ItemType.Wood, 15);
		source.AddItem(ItemType.Stone, 5);
		Inventory destination = NewInventory();
		destination.CreateStorageSlots(1, 10);

		// The destination's one slot of 10 fills with wood. The stone has nowhere to go and stays
		// in the source, along with the extra 5 wood.
		source.TransferAllPossible(destination, null);
		Assert.Equal(10, destination.Count(ItemType.Wood));
		Assert.Equal(5, source.Count(ItemType.Wood));
		Assert.Equal(5, source.Count(ItemType.Stone));
		Assert.Equal(0, destination.Count(ItemType.Stone));
	}

	[Fact]
	public void RecipeSlotsKeepHeldItemsThatFit() {
		Inventory inv = NewInventory();
		inv.CreateStorageSlots(1, 20);
		inv.AddItem(ItemType.Wood, 10);

		// Sawing takes 2 wood for 1 plank; slots hold four cycles.
		Recipe recipe = new Recipe(RecipeType.SawPlank);
		inv.ReconfigureSlotsFromRecipe(recipe);
		// The layout becomes one wood input and one plank output. Wood capacity is 4 cycles × 2 =
		// 8, so the 10 held wood are cut to 8, and the plank room is 4 × 1.
		Assert.Equal(2, inv.SlotCount());
		Assert.Equal(8, inv.Count(ItemType.Wood));
		Assert.Equal(8, inv.RawCapacityForItem(ItemType.Wood));
		Assert.Equal(new List<ItemType> { ItemType.Wood, ItemType.Plank }, inv.UniqueDesignatedOrAvailableTypes());
		Assert.Equal(4, inv.RemainingItemCapacity(ItemType.Plank, SlotFilter.ExcludeInput));
	}

	[Fact]
	public void ItemListAccumulatesAndMatchesFilters() {
		ItemList list = new ItemList(new ItemCount(ItemType.Wood, 2), new ItemCount(ItemType.Coal, 1));
		list.AddItem(ItemType.Wood, 3);
		list.AddList(new List<ItemCount> { new ItemCount(ItemType.Gold, 10) });
		Assert.Equal(5, list.Count(ItemType.Wood));
		// The count of 6 is the 5 wood plus 1 coal. Stone was never added, so it counts 0.
		Assert.Equal(6, list.CountFilter(ItemType.FilterFuel));
		Assert.Equal(0, list.Count(ItemType.Stone));

		ItemList doubled = list.MultipliedList(2);
		Assert.Equal(20, doubled.Count(ItemType.Gold));
		// MultipliedList returns a new list: the original wood count stays 5.
		Assert.Equal(5, list.Count(ItemType.Wood));
		Assert.Equal(0, list.MinusGold().Count(ItemType.Gold));
		list.RemoveAll(ItemType.Wood);
		// With wood removed, coal and gold are the two entries left.
		Assert.Equal(2, list.ItemCountList().Count);
	}
}
