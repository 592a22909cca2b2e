/*
 * Plants a carried seed as a MoveItem command. ShouldBeCurrent asks for a seed in the agent's
 * inventory, and CalcTarget searches for the closest plant target from the nav node nearest
 * startPosition. AssessTarget and the transfer step both check again that the tile is still empty.
 * When the transfer timer completes, the seed's harvest becomes a new item source on the node and
 * the seed leaves the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plants a carried seed on an empty farm tile or tree planter, the nearest one to startPosition
/// unless a target was given. The seed becomes an item source that grows its harvest.
/// </summary>
public class PlantItem : MoveItem {
	public Vector3 startPosition;

	public PlantItem() {
		type = BehaviorType.PlantItem;
		category = BehaviorCategory.Command;
		title = "Plant";
	}

	public void ConfigurePlant(List<ItemType> transferItemTypes, Vector3 vector3) {
		validItemTypes = new List<ItemType>(transferItemTypes);
		startPosition = vector3;
	}

	List<ItemType> SeedTypes() {
		// Passes the plantable filter to TransferItemTypes, the same way PickupItemTypes passes
		// its fallback list.
		return TransferItemTypes(new List<ItemType> { ItemType.FilterPlantable });
	}

	public override bool ShouldBeCurrent() {
		if (!base.ShouldBeCurrent()) {
			return false;
		}
		return itemAgent.inventory.CountList(SeedTypes()) > 0;
	}

	/// <summary>
	/// A tile or planter that still has no item source growing on it.
	/// </summary>
	static bool IsPlantable(TargetData t) {
		// A node outside any block is refused. So is a block that already holds an item source,
		// since something is planted there.
		if (null == t.nodeTarget || null == t.nodeTarget.parentBlock || null != t.nodeTarget.parentBlock.itemSource) {
			return false;
		}
		Structure s = t.nodeTarget.GetStructure();
		return null != s && Item.IsSeedFilter(s.ItemFilter());
	}

	protected override TargetData CalcTarget() {
		ItemType seed = itemAgent.inventory.AnyItemInList(SeedTypes());
		if (seed == ItemType.None) {
			return TargetData.Blank;
		}
		NavData start = NavManager.Instance.GetDataNearby(startPosition);
		// If no nav node lies near startPosition, the search starts from the node the agent
		// occupies.
		if (null == start) {
			start = itemAgent.occupiedNode;
		}
		return BuildingManager.ClosestPlantTargetNode(itemAgent, seed, start, 20, false);
	}

	public override void AssessTarget() {
		// An assigned target that has since been planted is cleared before the base check runs.
		if (target.isAssigned && !IsPlantable(target)) {
			target.Clear();
		}
		base.AssessTarget();
	}

	protected override void OnTransferTimerComplete() {
		// The tile may have been planted during the walk or the transfer, so it is checked again
		// here and failure is reported as NotEnoughSpace.
		if (!IsPlantable(target)) {
			target.Clear();
			OnTransferFailed(ItemTransferResult.NotEnoughSpace);
			return;
		}
		NavData node = target.nodeTarget;
		ItemType seed = itemAgent.inventory.AnyItemInList(SeedTypes());
		ItemType grown = Item.ItemHarvestedFromSeed(seed);
		// Fails without spending the seed if the seed grows nothing or the structure's filter does
		// not take it.
		if (grown == ItemType.None || !Item.MatchesFilter(seed, node.GetStructure().ItemFilter())) {
			OnTransferFailed(ItemTransferResult.IncompatibleType);
			return;
		}
		ItemSource source = BlockManager.Instance.CreateItemSource(grown, node.position, true);
		source.InitializeInventory(grown, Item.CapacityForSeed(seed));
		itemAgent.inventory.RemoveItem(seed);
		itemAgent.OnInventoryChanged();
		OnCompleted();
	}

	public override BehaviorData GetData() {
		BehaviorData data = base.GetData();
		// The Vector3 is stored as PositionData text and read back by VectorForProperty.
		data.AddProperty("startPosition", PositionData.Write(startPosition));
		return data;
	}

	public override void LoadFromData(BehaviorData data, ItemAgent agent) {
		base.LoadFromData(data, agent);
		startPosition = data.VectorForProperty("startPosition");
	}
}
