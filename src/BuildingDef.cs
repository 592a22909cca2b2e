// Simplifying the initialization of building a Building subclass
public class BuildingDef {
	public bool isStorage = false;
	public bool usesSharedInventory = false;
	public bool isMultiRecipeConsumer = false;
	public bool isAdjacentTransferAllowed = false;
	public bool hasItemFilter = false;

	public int footprintOverride = 0;
	public int footprintHeightOverride = 0;

	public bool isAffectedByHappiness = false;

	/// <summary>
	/// Copies the flags onto the building and its inventory, so b.inventory must already exist. A
	/// new item filter is created only when hasItemFilter is set; otherwise any existing filter is
	/// left as it is.
	/// </summary>
	public void ConfigureBuilding(Building b) {
		b.inventory.isStorage = isStorage;
		b.inventory.usesSharedInventory = usesSharedInventory;
		b.isMultiRecipeConsumer = isMultiRecipeConsumer;
		b.isAdjacentTransferAllowed = isAdjacentTransferAllowed;
		b.isAffectedByHappiness = isAffectedByHappiness;

		if (hasItemFilter) {
			b.itemFilter = new PropertyItem<ItemType>(b.OnItemFilterChanged);
		}
	}
}
