/// <summary>
/// One choice in a filter list: it holds the value it stands for in the field of its kind.
/// </summary>
public class FilterItem : ListButton {
	public AccessType accessType;
	public ItemType loadedItem;
	public LogicGateType logicGateType;
	public MathOperator operatorType;
	public AgentTriggerType triggerType;
}
