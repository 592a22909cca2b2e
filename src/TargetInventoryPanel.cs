/*
 * Shows a floating panel above a chosen Building, listing actions as rows of item icons.
 * LoadTarget shows the panel and rebuilds it only when the building changes. ReloadDisplay clears
 * the grid and adds a drop-off row if the selected agent carries items, then rows chosen by
 * building type and active recipe. It then pads every row to a shared width and sizes the panel to
 * match. Update keeps the panel over the building each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetInventoryPanel : MonoBehaviour
{
    public Building displayedTarget;

    public RectTransform rectTransform;
    public RectTransform widthController;
    public VerticalLayoutGroup verticalActionGrid;

    List<TargetPanelRow> targetRows;

    public void Update()
    {
        if (null == displayedTarget)
            return;
        // The one-unit upward offset places the panel above the building's origin rather than on
        // it.
        rectTransform.localPosition = Menu.GetScreenPosition(displayedTarget.transform.position + Vector3.up);
    }

    public void LoadTarget(Building b)
    {
        gameObject.SetActive(true);
        // Reloading the same building keeps its existing rows, so ReloadDisplay must be called
        // directly to refresh them.
        if (b == displayedTarget)
            return;
        displayedTarget = b;

        ReloadDisplay();
    }

    public void Hide()
    {
        // Clearing the target makes Update skip positioning and makes the next LoadTarget rebuild
        // even for the same building.
        displayedTarget = null;
        gameObject.SetActive(false);
    }

    public void ReloadDisplay()
    {
        if (null == displayedTarget)
            return;
        Menu.ClearGrid(verticalActionGrid);
        // The list must exist before any AddRow call, because AddRow appends to it.
        if (targetRows == null)
            targetRows = new List<TargetPanelRow>();
        else
            targetRows.Clear();

        // The drop-off row gets one icon per distinct item type the agent holds.
        if (null != CustomCursor.Instance.selectedAgent && CustomCursor.Instance.selectedAgent.inventory.totalItemCount > 0)
        {
            var dropoffRow = AddRow();
            dropoffRow.InitializeRow(TargetAction.DropOffHeldItems, displayedTarget);
            foreach (var t in CustomCursor.Instance.selectedAgent.inventory.UniqueOwnedItems())
            {
                dropoffRow.AddItem(t);
            }
        }

        if (displayedTarget.type == BuildingType.Lodge)
        {
            var row = AddRow();
            row.InitializeRow(TargetAction.Supply, displayedTarget);
            // The cast requires every Lodge building to be a House; any other class throws here.
            var h = (House)displayedTarget;
            foreach (var t in h.ItemsAccepted())
            {
                row.AddItem(t);
            }
        }
        else if (displayedTarget.activeRecipe == null || displayedTarget.activeRecipe.category == RecipeCategory.Upgrade)
        {
            // Buildings with no recipe or an upgrade recipe always get a storage pick-up row, even
            // when it ends up with no items.
            TargetPanelRow pickUpRow = null;
            // if no recipe is chosen, show things that we know we can pick up

            
            if (null == pickUpRow)
            {
                pickUpRow = AddRow();
                pickUpRow.InitializeRow(TargetAction.PickUpStorage, displayedTarget);
            }
            foreach (var t in displayedTarget.inventory.UniqueOwnedItems())
            {
                pickUpRow.AddItem(t);
            }
        }
        else
        {
            // Rows in this branch are created on their first item, so categories with nothing to
            // show add no row.
            TargetPanelRow supplyRow = null;
            TargetPanelRow pickUpRow = null;

            foreach (var t in displayedTarget.ItemsAccepted())
            {
                if (null == supplyRow)
                {
                    supplyRow = AddRow();
                    supplyRow.InitializeRow(TargetAction.Supply, displayedTarget);
                }
                supplyRow.AddItem(t);
            }
            // Recipe outputs are offered for pick-up only for DefaultItem recipes.
            if (displayedTarget.activeRecipe.category == RecipeCategory.DefaultItem)
            {
                foreach (var t in displayedTarget.activeRecipe.uniqueOutputs)
                {
                    if (null == pickUpRow)
                    {
                        pickUpRow = AddRow();
                        pickUpRow.InitializeRow(TargetAction.PickUpOutputs, displayedTarget);
                    }
                    pickUpRow.AddItem(t);
                    
                }
            }
            TryAddStorage();
        }

        // Example: rows holding 2, 5 and 0 items give a maximum of 5, clamped to 4. Each row is
        // then padded to multiples of 4 and the width becomes 46 + 4 × 30 = 166. Starting at 1
        // keeps the width at least one icon.
        int maxAcross = 1;
        foreach (var row in targetRows)
        {
            if (row.itemList.Count > maxAcross)
                maxAcross = row.itemList.Count;
        }
        maxAcross = Mathf.Clamp(maxAcross, 1, 4);
        foreach (var row in targetRows)
        {
            row.TestForBlanks(maxAcross);
        }
        widthController.sizeDelta = new Vector2(46 + maxAcross * 30, widthController.sizeDelta.y);
    }

    /// <summary>
    /// Adds a storage pick-up row only when the building has at least one stored item.
    /// </summary>
    void TryAddStorage()
    {
        TargetPanelRow pickUpRow = null;

        foreach (var t in displayedTarget.ItemsInStorage())
        {
            if (null == pickUpRow)
            {
                pickUpRow = AddRow();
                pickUpRow.InitializeRow(TargetAction.PickUpStorage, displayedTarget);
            }
            pickUpRow.AddItem(t);
        }
    }

    public TargetPanelRow AddRow()
    {
        // Parenting to the vertical grid lets its layout group stack the rows.
        var targetPanelInstance = GameObject.Instantiate(Menu.Instance.targetPanelRowPrefab, verticalActionGrid.transform);
        var row = targetPanelInstance.GetComponent<TargetPanelRow>();
        targetRows.Add(row);

        return row;
    }

    public void OnHover()
    {
        // Points the cursor's menu hit object at the building itself; OnHoverOut clears it again.
        CustomCursor.Instance.cursorHitMenuObject = displayedTarget.gameObject;
    }

    public void OnHoverOut()
    {
        CustomCursor.Instance.cursorHitMenuObject = null;
    }

    public void OnPressedItem(TargetItemIcon itemIcon)
    {

    }
}
