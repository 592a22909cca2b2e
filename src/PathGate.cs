/// <summary>
/// A gate on a path: closed (GateBlocked, Block.CurrentNavModifier) until a logic signal opens it.
/// </summary>
public class PathGate : LogicStructure {
	// The nav data around the gate is recalculated whenever the signal opens or closes it.
	public override void ReceiveValue(float valueToProcess) {
		bool wasOpen = currentBoolValue;
		base.ReceiveValue(valueToProcess);
		if (wasOpen != currentBoolValue) {
			BlockManager.Instance.UpdateMetadataNear(block);
		}
	}
}
