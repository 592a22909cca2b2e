/*
 * Edits a LogicGate's gate type: a clicked filter item writes its logicGateType directly and asks
 * the gate to refresh its own display, then the base redraws the grid entry.
 */
using UnityEngine;

public class ConfigurableLogicType : ConfigurableProperty
{
    public override void Display()
    {
        parentGridItem.buttonText.text = TextDisplay.LabelForLogicType(CurrentLogicType());
        parentGridItem.iconImage.sprite = IconManager.SpriteForLogic(CurrentLogicType());
    }

    public LogicGateType CurrentLogicType()
    {
        return ((LogicGate) parentObject).logicGateType;
    }

    public override void OnFilterItemClicked(FilterItem filterItem)
    {
        ((LogicGate) parentObject).logicGateType = filterItem.logicGateType;
        ((LogicGate) parentObject).UpdateLogicTypeDisplay();
        base.OnFilterItemClicked(filterItem);
    }

    public override bool IsFilterItemSelected(FilterItem filterItem)
    {
        // Marks the filter entry that matches the gate's current type.
        return filterItem.logicGateType == CurrentLogicType();
    }
}
