/*
 * Saved state for one agent or conveyor, restored in two passes. CreateAgent makes the object
 * under the saved targetID and hands this whole record to its LoadFromData. LoadBehavior later
 * looks the same ID up in TargetManager and restores behaviors and alert state. CreateAgent must
 * therefore run before LoadBehavior for the same record, or the lookup finds nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class AgentData : PropertyList {
	[XmlAttribute("id")]
	public uint targetID;

	[XmlAttribute("t")]
	public ItemType agentType;

	[XmlArray("Behaviors")]
	[XmlArrayItem("Behavior")]
	public List<BehaviorData> behaviors;

	public List<ItemSlot> inventory;

	[XmlAttribute("td")]
	public string transformDataString;

	[XmlAttribute("i")]
	public string inhabitedBuildingID;

	[XmlAttribute("o")]
	public string occupiedNodeString;
	[XmlAttribute("s")]
	public string subNodeString;

	[XmlAttribute("rc")]
	public string recalcCooldown;
	[XmlAttribute("ms")]
	public string moveState;
	[XmlAttribute("moveDir")]
	public int moveDir;

	public void CreateAgent () {
		AgentManager am = AgentManager.Instance;
		ItemConveyor agent;
		if (Item.IsItemAgent(agentType)) {
			// The agent is created at the origin; LoadFromData then receives this record,
			// including its transform and node strings.
			agent = am.CreateAgentWithID(agentType, new GridPos(0,0,0), targetID);
		} else {
			agent = am.CreateConveyorWithID(agentType, new GridPos(0,0,0), targetID);
		}

		agent.LoadFromData(this);
	}

	public void LoadBehavior () {
		BehaviorTarget target = TargetManager.Get(targetID);
		// Only ItemAgent targets carry behaviors; conveyors and any other target type return here
		// with nothing changed.
		if (!typeof(ItemAgent).IsAssignableFrom(target.GetType())) { return; }
		ItemAgent agent = (ItemAgent)target;
		// A null or empty list leaves the agent idle with the no-command alert.
		if (null == behaviors || behaviors.Count == 0) {
			agent.SetAsIdle();
			agent.SetEntityAlertState(EntityAlertType.AgentHasNoCommand);
			return;
		}
		if (null != agent) {
			foreach (BehaviorData behaviorData in behaviors) {
				behaviorData.LoadBehaviorForAgent(agent);
			}
			agent.ValidateLoadedBehaviors();
			if (null != agent.currentBehavior) {
				//	If the big behavior is defined, that should be sufficient (the sub-behavior should be in there too)
				agent.currentBehavior.FinalizeTarget();
			} else if (agent.moveState == MoveState.Idle) {
				agent.SetAsIdle();
				agent.SetEntityAlertState(EntityAlertType.AgentHasNoCommand);
			} else {
				agent.moveState = MoveState.RecalculatingBehavior;
				agent.SetEntityAlertState(EntityAlertType.AgentIsIdle);
			}
		} else {
			Debug.LogError("Invalid agent ID " + targetID);
		}
	}
}
