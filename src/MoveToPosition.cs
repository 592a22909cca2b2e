/// <summary>
/// Walks the agent to one node and ends there. A one-shot command, also used to send idle agents
/// to a roost.
/// </summary>
public class MoveToPosition : Behavior {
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
