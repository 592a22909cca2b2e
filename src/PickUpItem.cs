using System.Collections.Generic;

/// <summary>
/// Takes items from a building, a resource or the item mover on a belt or chute node. An
/// unspecified source is replaced by the nearest one holding the items, searched from
/// startPosition.
/// </summary>
public class PickUpItem : MoveItem {
	public GridPos startPosition;
	public TargetData dropoffTarget;

	public PickUpItem() {
		type = BehaviorType.PickUpItem;
		category = BehaviorCategory.Command;
		title = "Pick Up";
	}

	public void LoadFromTarget(TargetData pickupTarget, List<ItemType> seedTypes) {
		target = pickupTarget.GetCopy();
		validItemTypes = new List<ItemType>(seedTypes);
	}

	public void AssignDropoff(TargetData specifiedDropoff) {
		dropoffTarget = specifiedDropoff.GetCopy();
	}

	/// <summary>
	/// Without a list of its own, the pickup takes what the dropoff accepts, or else whatever the
	/// source offers.
	/// </summary>
	protected List<ItemType> PickupItemTypes() {
		List<ItemType> fallback = dropoffTarget.isAssigned ? dropoffTarget.ItemsAccepted() : null;
		if (null == fallback || fallback.Count == 0) {
			fallback = target.ItemsAvailableForPickup();
		}
		return TransferItemTypes(null == fallback ? new List<ItemType>() : fallback);
	}

	public override bool ShouldBeCurrent() {
		if (!base.ShouldBeCurrent()) {
			return false;
		}
		foreach (ItemType t in PickupItemTypes()) {
			if (itemAgent.inventory.HasSpaceForItem(t)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The behaviour target, or for a belt or chute the item mover standing on its node.
	/// </summary>
	BehaviorTarget SourceTarget() {
		if (null != target.behaviorTarget) {
			return target.behaviorTarget;
		}
		if (null != target.structure && null != target.nodeTarget) {
			return target.nodeTarget.occupyingAgent;
		}
		return null;
	}

	protected virtual bool IsSourceStocked() {
		BehaviorTarget source = SourceTarget();
		return null != source && null != source.inventory && source.inventory.CountList(PickupItemTypes()) > 0;
	}

	protected override TargetData CalcTarget() {
		foreach (ItemType t in PickupItemTypes()) {
			TargetData source = BuildingManager.ClosestTargetProviding(t, itemAgent, startPosition, dropoffTarget.behaviorTarget, false, true, Item.MaxResourceSearchDistance(t));
			if (source.isAssigned) {
				return source;
			}
		}
		return TargetData.Blank;
	}

	/// <summary>
	/// An empty unspecified source is given up for another; an empty specified one is waited for.
	/// </summary>
	public override void AssessTarget() {
		if (target.isAssigned && !target.isSpecified && !IsSourceStocked()) {
			target.Clear();
		}
		if (target.isAssigned && !IsSourceStocked()) {
			Invalidate(InvalidBehaviorReason.WaitForInventoryChange);
			return;
		}
		base.AssessTarget();
	}

	protected override void OnTransferTimerComplete() {
		BehaviorTarget source = SourceTarget();
		ItemTransferResult result = null == source ? ItemTransferResult.NoItemSpecified
			: Item.TryTransferList(PickupItemTypes(), source, itemAgent, 0);
		if (result == ItemTransferResult.Success) {
			OnPickedUp();
			OnCompleted();
		} else {
			OnTransferFailed(result);
		}
	}

	protected virtual void OnPickedUp() {
	}

	protected override void OnTransferFailed(ItemTransferResult result) {
		if (!target.isSpecified) {
			target.Clear();
		}
		base.OnTransferFailed(result);
	}

	public override void OnTargetRemoved(BehaviorTarget removedTarget) {
		base.OnTargetRemoved(removedTarget);
		if (dropoffTarget.behaviorTarget == removedTarget) {
			dropoffTarget.Clear();
		}
	}

	public override BehaviorData GetData() {
		BehaviorData data = base.GetData();
		data.AddPosition("startPosition", startPosition);
		if (null != dropoffTarget.behaviorTarget) {
			data.AddProperty("dropoff", dropoffTarget.behaviorTarget.targetID.ToString());
		}
		return data;
	}

	public override void LoadFromData(BehaviorData data, ItemAgent agent) {
		base.LoadFromData(data, agent);
		startPosition = data.PosForProperty("startPosition");
		BehaviorTarget dropoff = data.BehaviorTargetForProperty("dropoff");
		dropoffTarget = null == dropoff ? TargetData.Blank : new TargetData(dropoff);
	}
}
