/// <summary>
/// Conveyor that runs along rails on its own, turning back at the end of the line. At an active
/// rail stop it unloads into the stop's building and then loads from it, as the stop's access
/// allows, and sets off again once nothing more moves.
/// </summary>
public class RailCart : AutoMover {
	public RailStop activeStop;
	bool isLoading;

	/// <summary>
	/// A cart at rest, new or dropped by the Move tool, sets off along its rail.
	/// </summary>
	protected override void Update() {
		if (moveState == MoveState.Idle && CustomCursor.Instance.pickedUpAgent != this) {
			QueuePathRecalc();
		}
		base.Update();
	}

	public void OnRepositionedFromCursor() {
		moveDir = -1;
		activeStop = null;
	}

	protected override void RecalcMoveSpeedForTerrain() {
		currentMoveSpeed = Data.Instance.agentDefinitions[ItemType.RailCart].defaultSpeed * 10f / SpeedFactorForNode(terrainNode, moveDir);
	}

	public override bool IsCompatibleWithPotentialNextNode(NavData node) {
		return node.navPathType == NavPathType.Rail;
	}

	public override bool TryAddNextAutoNode() {
		if (base.TryAddNextAutoNode()) {
			return true;
		}
		return TryAddNode(GridData.Inverse(moveDir));
	}

	protected override void OnFullyArrivedAtOccupiedNode() {
		RailStop stop = occupiedNode.GetOverlayStructure() as RailStop;
		if (null != stop && stop.activeState.value && null != stop.LinkedBuilding()) {
			StopMovementAtEndOfPath();
			moveState = MoveState.ReachedTarget;
			activeStop = stop;
			isLoading = false;
			return;
		}
		base.OnFullyArrivedAtOccupiedNode();
	}

	/// <summary>
	/// Moves one batch a frame: unloading first, then loading. The cart leaves once neither moves
	/// anything, or when the stop or its building is gone.
	/// </summary>
	protected override void UpdateWhileAtTarget() {
		if (moveState != MoveState.ReachedTarget) {
			return;
		}
		Building building = null == activeStop ? null : activeStop.LinkedBuilding();
		if (null != building) {
			AccessType access = activeStop.accessType.value;
			if (!isLoading && access != AccessType.Out
				&& Item.TryTransferList(inventory.UniqueOwnedItems(), this, building, 0) == ItemTransferResult.Success) {
				return;
			}
			isLoading = true;
			if (access != AccessType.In
				&& Item.TryTransferList(building.ItemsPotentiallyAvailableForPickup(), building, this, 0) == ItemTransferResult.Success) {
				return;
			}
		}
		activeStop = null;
		moveState = MoveState.Moving;
		RecalcPathFromOccupied();
	}

	public override void LoadFromData(AgentData data) {
		base.LoadFromData(data);
		// A cart saved at a stop carries on with its exchange there.
		if (moveState == MoveState.ReachedTarget) {
			activeStop = occupiedNode.GetOverlayStructure() as RailStop;
		}
	}
}
