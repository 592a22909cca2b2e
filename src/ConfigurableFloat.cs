/*
 * Edits a PropertyItem<float>: a click opens the number input panel for this property, and
 * OnFloatEntered stores the value through ChangeValue and redraws the entry.
 */
using UnityEngine;

public class ConfigurableFloat : ConfigurableProperty
{

    public override void Display()
    {
        parentGridItem.buttonText.text = CurrentValue().ToString();
    }

    public override void OnClick()
    {
        Menu.Instance.numberInputPanel.ShowProperty(this);
    }

    public float CurrentValue()
    {
        return ((PropertyItem<float>)parentObject).value;
    }

    public void OnFloatEntered(float enteredValue)
    {
        ((PropertyItem<float>)parentObject).ChangeValue(enteredValue);
        parentGridItem.Refresh();
    }
}
