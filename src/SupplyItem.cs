using System.Collections.Generic;

/// <summary>
/// Fetches what a building accepts for the dropoff that follows it. Each trip works out the
/// nearest source near the building: a pickup from a building, or a harvest from a resource.
/// </summary>
public class SupplyItem : CompoundBehavior {
	public TargetData supplyTarget;

	public SupplyItem() {
		type = BehaviorType.SupplyItem;
		category = BehaviorCategory.Command;
		title = "Supply";
	}

	public void ConfigureSupply(TargetData actualEnd) {
		supplyTarget = actualEnd.GetCopy();
	}

	List<ItemType> SuppliedItemTypes() {
		List<ItemType> types = supplyTarget.isAssigned ? supplyTarget.ItemsAccepted() : null;
		return null == types ? new List<ItemType>() : types;
	}

	/// <summary>
	/// Fetching starts only while the agent carries none of the supplied items, so the dropoff
	/// goes first.
	/// </summary>
	public override bool ShouldBeCurrent() {
		if (!base.ShouldBeCurrent()) {
			return false;
		}
		List<ItemType> types = SuppliedItemTypes();
		return types.Count > 0 && itemAgent.inventory.CountList(types) == 0;
	}

	Behavior CalcSupplyBehavior() {
		NavData supplyNode = supplyTarget.TargetNavNode();
		GridPos searchPos = null == supplyNode ? itemAgent.occupiedNode.position : supplyNode.position;
		foreach (ItemType t in SuppliedItemTypes()) {
			TargetData source = BuildingManager.ClosestTargetProviding(t, itemAgent, searchPos, supplyTarget.behaviorTarget, true, true, Item.MaxResourceSearchDistance(t));
			if (!source.isAssigned) {
				continue;
			}
			MoveItem sub;
			if (null == source.behaviorTarget || source.behaviorTarget is ItemSource) {
				HarvestItem harvest = new HarvestItem();
				harvest.ConfigureHarvest(t, source.TargetNavNode());
				sub = harvest;
			} else {
				PickUpItem pickup = new PickUpItem();
				pickup.LoadFromTarget(source, new List<ItemType> { t });
				pickup.AssignDropoff(supplyTarget);
				sub = pickup;
			}
			sub.itemAgent = itemAgent;
			sub.category = BehaviorCategory.SubBehavior;
			// Checked like a behaviour the agent takes up: a new one counts as unassigned.
			sub.invalidReason = InvalidBehaviorReason.None;
			return sub;
		}
		return null;
	}

	public override void AssessTarget() {
		calculatedBehavior = CalcSupplyBehavior();
		if (null == calculatedBehavior) {
			Invalidate(InvalidBehaviorReason.MissingTarget);
			return;
		}
		calculatedBehavior.AssessTarget();
		if (calculatedBehavior.isInvalid) {
			Invalidate(calculatedBehavior.invalidReason);
			return;
		}
		base.AssessTarget();
	}

	public override void OnReachedTarget() {
		if (null != calculatedBehavior) {
			calculatedBehavior.OnReachedTarget();
		}
	}

	public override void OnTargetRemoved(BehaviorTarget target) {
		base.OnTargetRemoved(target);
		if (supplyTarget.behaviorTarget == target) {
			supplyTarget.Clear();
		}
	}

	public override BehaviorData GetData() {
		BehaviorData data = base.GetData();
		if (supplyTarget.isAssigned) {
			data.targetData = supplyTarget.SerializedValue();
		}
		return data;
	}

	public override void LoadFromData(BehaviorData data, ItemAgent agent) {
		base.LoadFromData(data, agent);
		supplyTarget = data.TargetDataForProperty(data.targetData);
	}
}
