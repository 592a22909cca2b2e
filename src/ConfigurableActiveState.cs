/*
 * Flips a PropertyItem<bool> through ChangeValue on each click and redraws its grid entry with the
 * matching label.
 */
using UnityEngine;

public class ConfigurableActiveState : ConfigurableProperty
{
    public override void Display()
    {
        parentGridItem.buttonText.text = TextDisplay.LabelForActiveState(CurrentState());
    }

    public bool CurrentState()
    {
        return ((PropertyItem<bool>)parentObject).value;
    }

    public override void OnClick()
    {
        ((PropertyItem<bool>)parentObject).ChangeValue(!CurrentState());
        parentGridItem.Refresh();
    }
}
