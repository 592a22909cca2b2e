/*
 * Edits an AgentTrigger's agentTriggerType from the filter panel, writing the clicked item's
 * triggerType directly before the base refresh and marking the entry that matches.
 */
using UnityEngine;

public class ConfigurableTriggerType : ConfigurableProperty
{
    public override void Display()
    {
        parentGridItem.buttonText.text = TextDisplay.LabelForTriggerType(CurrentTriggerType());
    }

    public AgentTriggerType CurrentTriggerType()
    {
        return ((AgentTrigger) parentObject).agentTriggerType;
    }

    public override void OnFilterItemClicked(FilterItem filterItem)
    {
        ((AgentTrigger) parentObject).agentTriggerType = filterItem.triggerType;
        base.OnFilterItemClicked(filterItem);
    }

    public override bool IsFilterItemSelected(FilterItem filterItem)
    {
        return filterItem.triggerType == CurrentTriggerType();
    }

}
