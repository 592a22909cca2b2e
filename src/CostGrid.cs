/*
 * Builds a row of cost icons for either a plain item list or a building recipe, and tints them by
 * whether the needed items are available. Input icons are kept in costIcons so the affordability
 * methods can recolour them later. Clear empties both the layout and that list before the grid is
 * reused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CostGrid : MonoBehaviour {

    public LayoutGroup grid;
    public List<CostIcon> costIcons;
    public ItemList displayedCost; // If you initialize a building with a cost thats not valid, make sure you set this
    protected Recipe displayedRecipe;

    public void Awake() {
        costIcons = new List<CostIcon>();
    }

    public void Clear() {
        Menu.ClearGrid(grid);
        if (null != costIcons) {
            costIcons.Clear();
        }
    }

    public void LoadPlayerCost(ItemList cost) {
        displayedCost = cost;

        // Every icon added here is flagged to be checked against the player's stock, never against
        // a building's.
        foreach (ItemCount count in displayedCost.ItemCountList()) {
            CostIcon c = AddItemCount(count);
            c.isSourcedFromPlayerInventory = true;
        }
    }

    public CostIcon AddItemCount(ItemCount c) {
        CostIcon i = Menu.Instance.AddCostIcon(grid.transform, c);
        costIcons.Add(i);
        return i;
    }

    /// <summary>
    /// Input icons are flagged as drawn from the player's stock when the recipe's category uses the
    /// common inventory, or when the item is gold or population; other inputs are checked against
    /// the building's own inventory. Icons here go under this object's transform rather than under
    /// grid.
    /// </summary>
    public void LoadBuildingRecipe(Recipe recipe, BehaviorTarget t) {

        displayedRecipe = recipe;

        

        foreach (ItemCount cost in recipe.cachedInput) {
            CostIcon i = Menu.Instance.AddCostIcon(this.transform, cost);

            

            if (recipe.category == RecipeCategory.Upgrade && GameManager.allUpgradesUseCommonInventory) {
                i.isSourcedFromPlayerInventory = true;
            } else if (recipe.category == RecipeCategory.Agent && GameManager.allAgentsUseCommonInventory) {
                // There are other ways this could be true, imports into a building, overlapping supply categories
                i.isSourcedFromPlayerInventory = true;
            } else if ( cost.itemType == ItemType.Gold || cost.itemType == ItemType.UtilityPopulationSize) {
                i.isSourcedFromPlayerInventory = true;
            }

            costIcons.Add(i);
        }

        {
            // The arrow and the output icons are not added to costIcons, so UpdateAffordability
            // never recolours the outputs.
            GameObject arrow = GameObject.Instantiate(Menu.Instance.craftArrowPrefab, this.transform);
            foreach (ItemCount cost in recipe.cachedOutput) {
                CostIcon i = Menu.Instance.AddCostIcon(this.transform, cost);
            }
        }
    }

    public void UpdatePlayerAffordability() {
        if(null == costIcons) {
            return;
        }
        foreach (CostIcon c in costIcons) {
            c.SetAffordableState(GameManager.CanPlayerAfford(c.cost));
        }
    }

    public void UpdateAffordability(Inventory sourceInventory) {
        if(null == costIcons) {
            return;
        }

        foreach (CostIcon c in costIcons) {

            // A null source inventory sends every icon to the player check; for example, a
            // building input checked with a null sourceInventory is still tested with
            // CanPlayerAfford.
            if( c.isSourcedFromPlayerInventory || null == sourceInventory) {
                c.SetAffordableState(GameManager.CanPlayerAfford(c.cost));
            } else {
                c.SetAffordableState(sourceInventory.CanAfford(c.cost));
            }
        }
    }
}
