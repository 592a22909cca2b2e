/*
 * Builds one action row: an icon grid holds the action icon and an item grid holds item icons.
 * InitializeRow sets the action and adds its icon. AddItem appends item icons but tracks only real
 * items in itemList and itemIconList, so padding never counts toward widths or highlights.
 * TestForBlanks pads the item grid to whole lines. Hovering the action icon highlights every real
 * item in the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetPanelRow : MonoBehaviour
{
    public GridLayoutGroup iconGrid;
    public GridLayoutGroup itemGrid;

    [System.NonSerialized]
    public BehaviorTarget displayedTarget;
    [System.NonSerialized]
    public TargetAction targetAction;
    List<TargetItemIcon> itemIconList;
    public List<ItemType> itemList;

    private void Awake()
    {
        // AddItem and the hover handlers use these lists, and nothing else creates them.
        itemIconList = new List<TargetItemIcon>();
        itemList = new List<ItemType>();
    }

    public void InitializeRow(TargetAction action, Building displayedTarget)
    {
        // Only the icon grid is cleared here; the item grid and the lists are left as they are.
        Menu.ClearGrid(iconGrid);
        this.displayedTarget = displayedTarget;
        targetAction = action;
        var targetIcon = AddTarget(iconGrid);
        targetIcon.Load(action);
        name = "Action Row " + action.ToString();
    }

    public void AddItem(ItemType t)
    {
        var targetIcon = AddTarget(itemGrid);
        targetIcon.Load(t);
        // Blanks still get a cell in the grid but are left out of both lists.
        if (t != ItemType.None)
        {
            itemList.Add(t);
            itemIconList.Add(targetIcon);
        }
    }

    TargetItemIcon AddTarget(LayoutGroup parentGrid)
    {
        var iconInstance = GameObject.Instantiate(Menu.Instance.targetItemIconPrefab, parentGrid.transform);
        var targetIcon = iconInstance.GetComponent<TargetItemIcon>();
        targetIcon.parentTargetRow = this;
        return targetIcon;
    }

    public void TestForBlanks(int targetWidth)
    {
        int itemCount = itemList.Count;

        // A width of 0 adds no padding; ReloadDisplay clamps its width to at least 1, so it never
        // passes 0.
        if (targetWidth == 0) //our job is done, we target no pickups
            return;
        if (targetWidth == 1) //only one actionIcon, add one actionIcon if empty
        {
            if (itemCount == 0)
            {
                AddBlanks(1);
            }
        }
        else
        {
            // With 5 items and width 4 the remainder is 1, so 3 blanks make two full lines. With 4
            // items nothing is added. With 0 items and width 3 the remainder is 0 but the row is
            // empty, so 3 blanks fill one line.
            int blanksNeeded = itemCount % targetWidth;
            if (itemCount > 0 && blanksNeeded == 0) //we have things, and there are no blanks, so don't add any.
                return;
            AddBlanks(targetWidth - blanksNeeded);
        }
    }

    void AddBlanks(int numBlanks)
    {
        for (int i = 0; i < numBlanks; i++)
        {
            // Each blank is an icon with a hidden image, not counted in itemList.
            AddItem(ItemType.None);
        }
    }

    public void OnHoverItem(TargetItemIcon itemIcon)
    {
        CustomCursor.Instance.cursorHitMenuObject = itemIcon.gameObject;

        // Blank cells never get here because their hover is ignored, so in practice this branch is
        // the action icon.
        if (itemIcon.itemType == ItemType.None)
        {
            foreach (var item in itemIconList)
            {
                item.highlightAnimator.isHighlighted = true;
            }
        }

    }

    public void OnHoverOutItem(TargetItemIcon itemIcon)
    {
        CustomCursor.Instance.cursorHitMenuObject = null;

        if (itemIcon.itemType == ItemType.None)
        {
            foreach (var item in itemIconList)
            {
                item.highlightAnimator.isHighlighted = false;
            }
        }
    }

}
