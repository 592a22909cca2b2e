/*
 * Turns an agent entering or leaving into a boolean sensor output. The owner calls
 * EvalForOnAgentEntered or EvalForOnAgentLeft, and only the call that matches agentTriggerType
 * sets currentBoolValue from the item filter and queues a send. The filter and trigger type are
 * saved in GetData and restored in LoadFromData. UpdateDisplay shows the current boolean as the on
 * or off logic material.
 */
using UnityEngine;

public class AgentTrigger : SensorStructure
{
    ItemType agentTrigger;

    public AgentTriggerType agentTriggerType;

    public MeshRenderer stateMeshRenderer;
    
    public PropertyItem<ItemType> itemFilter;

    protected override void Awake()
    {
        base.Awake();
        itemFilter = new PropertyItem<ItemType>();
        // Doesn't need onchange function as it does not alter any visuals

    }

    public override StructureData GetData()
    {
        StructureData data = base.GetData();
        data.AddItem("itemFilter", itemFilter.value);
        data.AddProperty("agentTriggerType", agentTriggerType.ToString());
        return data;
    }

    public override void LoadFromData(StructureData data)
    {
        // Both own fields are set before the base loader runs.
        itemFilter.InitializeValue( data.ItemForProperty("itemFilter") );
        data.TryGetEnumProperty<AgentTriggerType>("agentTriggerType", ref agentTriggerType);
        base.LoadFromData(data);
    }

    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        // New placements fire on entry by default; loaded ones take the saved type instead.
        agentTriggerType = AgentTriggerType.OnAgentEntered;
    }

    public void EvalForOnAgentEntered(ItemConveyor agent)
    {
        // Both entry and leave events can reach this structure, and this check lets only one kind
        // act.
        if(agentTriggerType == AgentTriggerType.OnAgentEntered)
        {
            if (null==agent)
            {
                return;
            }
            // The value is recomputed and queued on every matching event, even when it has not
            // changed.
            currentBoolValue = MatchesConditions(agent);
            isQueuedForSend = true;
        }
    }

    public void EvalForOnAgentLeft(ItemConveyor agent)
    {
        if(agentTriggerType == AgentTriggerType.OnAgentLeft)
        {
            if (null == agent)
            {
                return;
            }
            currentBoolValue = MatchesConditions(agent);
            isQueuedForSend = true;
        }
    }

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();

        stateMeshRenderer.sharedMaterial = !currentBoolValue ?
                                            MaterialManager.Instance.logicOff :
                                            MaterialManager.Instance.logicOn;
    }

    bool MatchesConditions(ItemConveyor agent)
    {
        // A null agent never matches, although both callers already return early on null.
        if(null == agent)
        {
            return false;
        }

        // Condition for nothing
        if(itemFilter.value == ItemType.None)
        {
            // The None filter matches any non-null agent, whatever it carries.
            return true;
        }

        return agent.inventory.MeetsAgentFilterReqirement(itemFilter.value);
    }

    public override string ToString()
    {
        return "Agent Trigger " + block.Position + " " + itemFilter + " " + agentTriggerType;
    }

    public override void Activate()
    {
        Toggle();
    }
}
