using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FilterItem {
	public AccessType accessType;
	public ItemType loadedItem;
	public LogicGateType logicGateType;
	public MathOperator operatorType;
	public AgentTriggerType triggerType;
}
