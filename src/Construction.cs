// A building site: agents deliver the cost of the pending building into its construction slots,
// and once every slot is full the site is replaced by that building. Gold is paid on placement.
public class Construction : Building {
	public ItemList cost;
	public BuildingType pendingBuildingType;

	public void AssignConstructionType(BuildingType buildingType) {
		pendingBuildingType = buildingType;
		cost = Crafting.GetBuildingCost(buildingType);
		GameManager.Instance.SpendGoldFromList(cost);
	}

	public override void OnInventoryChanged() {
		base.OnInventoryChanged();
		if (inventory.SlotCount() > 0 && inventory.itemSlotList.itemSlots.TrueForAll(s => s.isFull)) {
			CompleteConstruction();
		}
	}

	public void CompleteConstruction() {
		GridPos position = block.Position;
		RemoveFromGame(true);
		BlockManager.Instance.CreateBuildingFromCursor(pendingBuildingType, position, facingDir);
	}
}
