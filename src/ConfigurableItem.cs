/*
 * Edits a PropertyItem<ItemType> through the item filter panel, marking the filter entry whose
 * item equals the current value and storing a picked item through ChangeValue before redrawing.
 */
using UnityEngine;

public class ConfigurableItem : ConfigurableProperty
{
    public override void Display()
    {
        var currentItem = CurrentItemType();

        parentGridItem.buttonText.text = TextDisplay.LabelForItem(currentItem);
        parentGridItem.iconImage.sprite = IconManager.SpriteForItem(currentItem);
        // The icon is hidden when no item is set, leaving only the label.
        parentGridItem.iconImage.enabled = (currentItem != ItemType.None);
    }

    public override void OnClick()
    {
        Menu.Instance.itemFilterPanel.ShowFromProperty(this);
    }

    public ItemType CurrentItemType()
    {
        return (ItemType)((PropertyItem<ItemType>)parentObject).value;
    }

    public override bool IsFilterItemSelected(FilterItem filterItem)
    {
        return filterItem.loadedItem == (ItemType)((PropertyItem<ItemType>)parentObject).value;
    }

    public void OnSelectedItem(ItemType itemType)
    {
        ((PropertyItem<ItemType>)parentObject).ChangeValue(itemType);
        parentGridItem.Refresh();
    }
}
