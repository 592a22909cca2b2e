/*
 * Serialized form of one agent behavior, with an optional nested subBehavior. NewComponentFromData
 * maps the saved type to a new Behavior, attaches it to the agent and lets it read its own fields
 * from this record. LoadBehaviorForAgent calls it and makes the result the agent's current
 * behavior when isCurrent is "1".
 */
using System.Xml.Serialization;
using UnityEngine;

public class BehaviorData : PropertyList {
	[XmlAttribute("t")]
	public BehaviorType type;

	[XmlAttribute("c")]
	public BehaviorCategory category;

	[XmlAttribute("isCurrent")]
	public string isCurrent;

	public TargetSavedData targetData;

	//	maintained to support complicated movement behaviors
	public BehaviorData subBehavior;

	public Behavior NewComponentFromData (ItemAgent agent) {
		Behavior behaviorComponent = null;
		// MoveToWaterSource and RestoreStamina, and any type with no case, leave the component
		// null, so LoadBehaviorForAgent logs an error.
		switch (type) {
		case BehaviorType.DeliverAll:
			behaviorComponent = new DeliverAll();
			break;
		case BehaviorType.DropOffItem:
			behaviorComponent = new DropOffItem();
			break;
		case BehaviorType.EnterBuilding:
			behaviorComponent = new EnterBuilding();
			break;
		case BehaviorType.HarvestItem:
			behaviorComponent = new HarvestItem();
			break;
		case BehaviorType.MoveToPosition:
			// Base-category records also yield null and the same logged error; every other
			// category builds a MoveToPosition.
			if (category == BehaviorCategory.BaseBehavior) {
				//	Obsolete - should have been handled by the old movemanager
				return null;
			} else {
				behaviorComponent = new MoveToPosition();
			}
			break;
		case BehaviorType.MoveToWaterSource:
			break;
		case BehaviorType.PickUpItem:
			behaviorComponent = new PickUpItem();
			break;
		case BehaviorType.SupplyItem:
			behaviorComponent = new SupplyItem();
			break;
		case BehaviorType.SeekItem:
			behaviorComponent = new SeekItem();
			break;
		case BehaviorType.DiscardItem:
			behaviorComponent = new DiscardItem();
			break;
		case BehaviorType.PlantItem:
			behaviorComponent = new PlantItem();
			break;
		case BehaviorType.RestoreStamina:
			break;
		}

		// Category and agent are assigned first, so they are already in place when LoadFromData
		// and then PerformAdditionalLoadConfiguration run.
		if (null != behaviorComponent) {
			behaviorComponent.category = category;
			behaviorComponent.itemAgent = agent;
			behaviorComponent.LoadFromData(this, agent);
			behaviorComponent.PerformAdditionalLoadConfiguration();
		}

		return behaviorComponent;
	}

	public void LoadBehaviorForAgent (ItemAgent agent) {
		Behavior newBehavior = NewComponentFromData(agent);

		if (null != newBehavior) {
			// Any value other than "1", null included, leaves currentBehavior as it was. When
			// several records in one agent's list are marked "1", the last one loaded wins.
			if (null != isCurrent && isCurrent == "1") {
				agent.currentBehavior = newBehavior;
			}
		} else {
			Debug.LogError("LOADED BEHAVIOR IS NULL " + type);
		}
	}
}
