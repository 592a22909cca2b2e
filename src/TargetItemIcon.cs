/*
 * Draws one icon cell in a TargetPanelRow, showing either the row's action or an item type.
 * Load(action) sets the action icon. Load(item) copies the action from the parent row, so
 * parentTargetRow must already be assigned, as AddTarget does. ItemType.None marks a cell with no
 * item: a blank has its image hidden and ignores hover. The action icon also has None but stays
 * visible, so hovering it highlights the whole row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetItemIcon : MonoBehaviour
{
    public ItemType itemType;
    public TargetAction targetAction;
    public TargetPanelRow parentTargetRow;

    public Image itemIcon;
    public HighlightAnimator highlightAnimator;

    public void Load(TargetAction action)
    {
        targetAction = action;
        itemType = ItemType.None;
        name = "Action " + action;
        itemIcon.sprite = IconManager.SpriteForAction(action);
    }

    public void Load(ItemType item)
    {
        if (item == ItemType.None)
        {
            // Hiding the image marks the cell as padding; OnHover checks this flag to ignore
            // blanks.
            itemIcon.enabled = false;
        }
        else
        {
            itemIcon.sprite = IconManager.SpriteForItem(item);
        }
        itemType = item;
        // A null parentTargetRow here throws, so an icon must be parented before loading an item.
        targetAction = parentTargetRow.targetAction;
        name = "Action " + targetAction.ToString() + ":" + itemType;
    }

    public void OnHover()
    {
        if (itemIcon.enabled)
        {
            // For the action icon, which is visible but has itemType None, the row highlights all
            // of its real items.
            parentTargetRow.OnHoverItem(this);
            highlightAnimator.isHighlighted = true;
        }

    }

    public void OnHoverOut()
    {
        // Runs even for blanks, so leaving any cell clears the cursor's hit object.
        parentTargetRow.OnHoverOutItem(this);
        highlightAnimator.isHighlighted = false;
    }

    public void OnPressed()
    {

    }

    public PreviewType ActionPreviewType()
    {
        // Farming and Forestry both map to Plant; Inhabit and any unlisted action map to None.
        switch (targetAction)
        {
            case TargetAction.DropOffHeldItems:
                return PreviewType.ItemDropoff;
            case TargetAction.Farming:
                return PreviewType.Plant;
            case TargetAction.Forestry:
                return PreviewType.Plant;
            case TargetAction.Inhabit:
                return PreviewType.None;
            case TargetAction.PickUpOutputs:
                return PreviewType.ItemPickup;
            case TargetAction.PickUpStorage:
                return PreviewType.ItemPickup;
            case TargetAction.Supply:
                return PreviewType.Supply;

        }
        return PreviewType.None;
    }
}
