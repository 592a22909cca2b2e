/// <summary>
/// Walks the agent to one node and ends there. A one-shot command, also used to send idle agents
/// to a roost.
/// </summary>
public class MoveToPosition : Behavior {
	NavSearchCondition searched;

	public MoveToPosition() {
		type = BehaviorType.MoveToPosition;
		category = BehaviorCategory.Command;
		isOneShot = true;
		title = "Move";
	}

	public void AssignTarget(NavData idleTarget) {
		targetNode = idleTarget;
	}

	public override TargetData CurrentTarget() {
		return new TargetData(targetNode);
	}

	public override void AssessTarget() {
		if (null == targetNode) {
			Invalidate(InvalidBehaviorReason.InvalidTargetNode);
			return;
		}
		base.AssessTarget();
	}

	public override void OnReachedTarget() {
		OnCompleted();
	}

	public override NavSearchCondition PathSearchCondition() {
		searched = base.PathSearchCondition();
		return searched;
	}

	/// <summary>
	/// A move no path reaches is given up; one only blocked by other agents waits.
	/// </summary>
	public override void TryAlternateTarget() {
		if (itemAgent.pathState == PathfindState.Error && null != searched && !searched.excludeOccupied) {
			Invalidate(InvalidBehaviorReason.PermanentFailure);
			return;
		}
		base.TryAlternateTarget();
	}

	public override void ReplaceTargetNode(NavData oldNode, NavData newNode) {
		if (targetNode == oldNode) {
			targetNode = newNode;
		}
	}

	public override BehaviorData GetData() {
		BehaviorData data = base.GetData();
		data.SetNodeProperty("node", targetNode);
		return data;
	}

	public override void LoadFromData(BehaviorData data, ItemAgent agent) {
		base.LoadFromData(data, agent);
		targetNode = data.NodeForProperty("node");
	}
}
