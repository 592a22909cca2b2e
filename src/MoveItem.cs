using System.Collections.Generic;

/// <summary>
/// Carries items between the agent and one target. The agent walks up to the target, waits
/// transferTime and then calls OnTransferTimerComplete, where each subclass drops off, picks up,
/// harvests or plants.
/// </summary>
public class MoveItem : Behavior {
	public TargetData target;
	public List<ItemType> validItemTypes = new List<ItemType>();
	public BehaviorTarget excludeTarget;

	public float transferTime = 0.5f;
	float transferProgress;

	public MoveItem() {
		title = "Deliver";
	}

	public void AssignTarget(TargetData actualEnd, BehaviorTarget behaviorTarget, List<ItemType> transferItemTypes) {
		target = actualEnd.GetCopy();
		excludeTarget = behaviorTarget;
		// Copied, since the cursor clears its own list.
		validItemTypes = new List<ItemType>(transferItemTypes);
		PerformAdditionalLoadConfiguration();
	}

	public override TargetData CurrentTarget() {
		return target;
	}

	protected virtual TargetData CalcTarget() {
		return target;
	}

	/// <summary>
	/// The items a transfer may move: the target's specified item, else the behaviour's own list,
	/// else the fallback.
	/// </summary>
	public List<ItemType> TransferItemTypes(List<ItemType> fallback) {
		if (target.specifiedItem != ItemType.None) {
			return new List<ItemType> { target.specifiedItem };
		}
		if (null != validItemTypes && validItemTypes.Count > 0) {
			return validItemTypes;
		}
		return fallback;
	}

	/// <summary>
	/// An unassigned target is calculated; items always change hands from the next node, so the
	/// target counts as reached when adjacent.
	/// </summary>
	public override void AssessTarget() {
		if (!target.isAssigned) {
			target = CalcTarget();
		}
		if (!target.isAssigned) {
			Invalidate(InvalidBehaviorReason.MissingTarget);
			return;
		}
		targetNode = TargetNavNode();
		if (null == targetNode) {
			return;
		}
		isTargetReachedWhenAdjacent = true;
		base.AssessTarget();
	}

	public override void OnReachedTarget() {
		transferProgress = 0f;
	}

	public override void UpdateWhileAtTarget() {
		transferProgress += TimeManager.deltaGameTime;
		if (transferProgress >= transferTime) {
			transferProgress = 0f;
			OnTransferTimerComplete();
		}
	}

	protected virtual void OnTransferTimerComplete() {
	}

	protected virtual void OnTransferFailed(ItemTransferResult result) {
		switch (result) {
			case ItemTransferResult.IncompatibleType:
				Invalidate(InvalidBehaviorReason.IncompatibleItemType);
				break;
			case ItemTransferResult.InsufficientSourceItem:
			case ItemTransferResult.NotEnoughSpace:
				Invalidate(InvalidBehaviorReason.WaitForInventoryChange);
				break;
			default:
				Invalidate(InvalidBehaviorReason.ItemTransferFailed);
				break;
		}
	}

	/// <summary>
	/// Gives the carried items to the target: a building or other behaviour target takes what it
	/// accepts, and a belt or chute gets one item as a new mover on its node.
	/// </summary>
	public void TryDropOffToCalculatedTarget() {
		List<ItemType> types = TransferItemTypes(itemAgent.inventory.UniqueOwnedItems());
		ItemTransferResult result;
		if (null != target.behaviorTarget) {
			result = Item.TryTransferList(types, itemAgent, target.behaviorTarget, 0);
		} else if (null != target.structure && Structure.IsPhysicalItemPathStructure(target.structure.type)) {
			result = TryDropOntoPath(types);
		} else {
			result = ItemTransferResult.NoItemSpecified;
		}

		if (result == ItemTransferResult.Success) {
			OnCompleted();
		} else {
			OnTransferFailed(result);
		}
	}

	ItemTransferResult TryDropOntoPath(List<ItemType> types) {
		ItemType item = itemAgent.inventory.AnyItemInList(types);
		if (item == ItemType.None) {
			return ItemTransferResult.NoItemSpecified;
		}
		if (target.structure.type == StructureType.Chute && !Item.MatchesFilter(item, ItemType.FilterRollable)) {
			return ItemTransferResult.IncompatibleType;
		}
		if (target.nodeTarget.isOccupied) {
			return ItemTransferResult.NotEnoughSpace;
		}
		PhysicalItemMover.SpawnFromTarget(itemAgent, itemAgent.occupiedNode, target.nodeTarget, item);
		return ItemTransferResult.Success;
	}

	public override void OnTargetRemoved(BehaviorTarget removedTarget) {
		if (excludeTarget == removedTarget) {
			excludeTarget = null;
		}
		if (target.behaviorTarget == removedTarget) {
			target.Clear();
			Invalidate(InvalidBehaviorReason.MissingTarget);
		}
	}

	public override void OnTargetRemoved(Structure removedTarget) {
		if (target.structure == removedTarget) {
			target.Clear();
			Invalidate(InvalidBehaviorReason.MissingTarget);
		}
	}

	public override BehaviorData GetData() {
		BehaviorData data = base.GetData();
		if (target.isAssigned) {
			data.targetData = target.SerializedValue();
		}
		// An empty list is left out; it would read back as one None entry.
		if (validItemTypes.Count > 0) {
			data.AddItemList("items", validItemTypes);
		}
		if (null != excludeTarget) {
			data.AddProperty("exclude", excludeTarget.targetID.ToString());
		}
		return data;
	}

	public override void LoadFromData(BehaviorData data, ItemAgent agent) {
		base.LoadFromData(data, agent);
		target = data.TargetDataForProperty(data.targetData);
		validItemTypes = data.ItemListForProperty("items");
		excludeTarget = data.BehaviorTargetForProperty("exclude");
		// The node is not saved; a loaded current behaviour paths to it without a new assessment.
		targetNode = target.TargetNavNode();
		isTargetReachedWhenAdjacent = true;
	}
}
