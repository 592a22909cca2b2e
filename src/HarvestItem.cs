using System.Collections.Generic;

/// <summary>
/// Gathers from natural resource nodes. When the node runs out, the nearest grown resource of the
/// same types near startPosition is taken next.
/// </summary>
public class HarvestItem : PickUpItem {
	// Set for harvests that wait on crops, which are not given up when nothing is grown yet.
	public bool isUnspecified;

	public HarvestItem() {
		type = BehaviorType.HarvestItem;
		title = "Harvest";
	}

	public void ConfigureHarvest(ItemType itemType, NavData initialHarvestNode) {
		if (itemType == ItemType.None) {
			itemType = initialHarvestNode.resourceItem;
		}
		validItemTypes = new List<ItemType> { itemType };
		target = new TargetData(initialHarvestNode);
		target.specifiedItem = itemType;
		target.isSpecified = true;
		startPosition = initialHarvestNode.position;
	}

	public void ConfigureHarvestFromUnspecified(List<ItemType> harvestTypes, GridPos position) {
		validItemTypes = new List<ItemType>(harvestTypes);
		target.Clear();
		startPosition = position;
		isUnspecified = true;
	}

	/// <summary>
	/// The node must hold a grown resource of the wanted types that this agent may harvest.
	/// </summary>
	protected override bool IsSourceStocked() {
		NavData node = target.nodeTarget;
		if (null == node || node.resourceItem == ItemType.None) {
			return false;
		}
		if (!Item.MatchesFilterList(node.resourceItem, validItemTypes) || !itemAgent.CanHarvest(node.resourceItem)) {
			return false;
		}
		ItemSource source = node.GetItemSource();
		return null == source || source.IsGrown();
	}

	protected override TargetData CalcTarget() {
		NavData start = NavManager.Instance.GetData(startPosition);
		if (null == start) {
			start = itemAgent.occupiedNode;
		}
		foreach (ItemType t in validItemTypes) {
			NavData node = BuildingManager.Instance.ClosestNaturalResource(itemAgent, t, start, Item.MaxResourceSearchDistance(t), false);
			if (null != node) {
				TargetData found = new TargetData(node);
				found.specifiedItem = node.resourceItem;
				return found;
			}
		}
		return TargetData.Blank;
	}

	public override void AssessTarget() {
		if (!IsSourceStocked()) {
			target.Clear();
			target = CalcTarget();
			if (!target.isAssigned) {
				Invalidate(isUnspecified ? InvalidBehaviorReason.MissingTarget : InvalidBehaviorReason.RanOutOfHarvestTarget);
				return;
			}
		}
		base.AssessTarget();
	}

	/// <summary>
	/// An item source gives what fits in the agent; a node without one (water) fills the agent.
	/// </summary>
	protected override void OnTransferTimerComplete() {
		ItemTransferResult result = TryHarvest();
		if (result == ItemTransferResult.Success) {
			OnCompleted();
		} else {
			OnTransferFailed(result);
		}
	}

	ItemTransferResult TryHarvest() {
		if (!IsSourceStocked()) {
			return ItemTransferResult.InsufficientSourceItem;
		}
		NavData node = target.nodeTarget;
		ItemSource source = node.GetItemSource();
		if (null != source) {
			return Item.TryTransferList(new List<ItemType> { source.item }, source, itemAgent, 0);
		}
		int count = itemAgent.inventory.RemainingItemCapacity(node.resourceItem);
		if (count == 0) {
			return ItemTransferResult.NotEnoughSpace;
		}
		itemAgent.inventory.AddItem(node.resourceItem, count);
		itemAgent.OnInventoryChanged();
		return ItemTransferResult.Success;
	}

	public override BehaviorData GetData() {
		BehaviorData data = base.GetData();
		data.AddBool("unspecified", isUnspecified);
		return data;
	}

	public override void LoadFromData(BehaviorData data, ItemAgent agent) {
		base.LoadFromData(data, agent);
		isUnspecified = data.BoolProperty("unspecified");
	}
}
