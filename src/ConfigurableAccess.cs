/*
 * Shows and edits an access type for a config grid entry whose parentObject is either an
 * AccessPoint or a PropertyItem<AccessType>. CurrentType reads from whichever it is, and a clicked
 * filter item writes to the same place before the base refresh.
 */
using UnityEngine;

public class ConfigurableAccess : ConfigurableProperty
{
    public override void Display()
    {
        parentGridItem.buttonText.text = TextDisplay.LabelForAccessType(CurrentType());
        parentGridItem.iconImage.sprite = IconManager.SpriteForAccess(CurrentType());
    }

    private AccessType CurrentType()
    {
        if(parentObject is AccessPoint)
        {
            return ((AccessPoint)parentObject).accessType;
        }

        // Anything that is not an AccessPoint is cast to PropertyItem<AccessType>.
        return ((PropertyItem<AccessType>)parentObject).value;
    }

    public override void OnFilterItemClicked(FilterItem filterItem)
    {
        if(parentObject is AccessPoint)
        {
            ((AccessPoint)parentObject).accessType = filterItem.accessType;
        }
        else
        {
            ((PropertyItem<AccessType>)parentObject).ChangeValue(filterItem.accessType);
        }

        base.OnFilterItemClicked(filterItem);
    }

    public override bool IsFilterItemSelected(FilterItem filterItem)
    {
        return filterItem.accessType == CurrentType();
    }
}
