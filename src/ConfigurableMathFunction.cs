/*
 * Edits a LogicFunctionMath operator: a clicked filter item sets mathOperator and calls the
 * function's UpdateDisplay before the base refresh, and the entry whose operatorType matches shows
 * as selected.
 */
using UnityEngine;

public class ConfigurableMathFunction : ConfigurableProperty
{
    public override void Display()
    {
        parentGridItem.buttonText.text = TextDisplay.LabelForMathOperator(CurrentType());
    }

    public MathOperator CurrentType()
    {
        return ((LogicFunctionMath)parentObject).mathOperator;
    }

    public override void OnFilterItemClicked(FilterItem filterItem)
    {
        ((LogicFunctionMath)parentObject).mathOperator = filterItem.operatorType;
        ((LogicFunctionMath)parentObject).UpdateDisplay();
        base.OnFilterItemClicked(filterItem);
    }

    public override bool IsFilterItemSelected(FilterItem filterItem)
    {
        return filterItem.operatorType == CurrentType();
    }
}
