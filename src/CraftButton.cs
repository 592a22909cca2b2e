/*
 * One recipe button on a building's panel. It shows the recipe's costs, its production progress
 * and whether it is being produced automatically, and runs or selects the recipe when clicked.
 * LoadBuildingItem must run first, because Update, UpdateAffordability and clicks all use the
 * building, recipe and source target it stores. Each frame, Update moves the progress bar, tints
 * it by the building's state and rechecks affordability. A click either spends the recipe's cost
 * and hands a crafted instance to the building, or switches the building's active recipe and
 * restarts production.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CraftButton : ListItem {

    public Image autoIcon;
    public Slider progressSlider;
    public Image sliderFill;

    /// <summary>
    /// For upgrades this holds a new Recipe whose inputs match the building's current upgrade
    /// level, not the shared recipe from Crafting.
    /// </summary>
    Recipe recipe;
    Building building;
    
    public Color defaultColor;
    public Color enhancedColor;
    public Color penaltyColor;

    BehaviorTarget sourceBehaviorTarget;

    protected ItemList cost;

    protected void Awake() {
        progressSlider.value = 0f;
    }

    public void Update() {

        // The bar shows progress only while the building's current production has this recipe's
        // type; otherwise it rests at zero.
        if(null != building && null != building.currentlyProducingRecipe && building.currentlyProducingRecipe.type == recipe.type) {
            progressSlider.value = building.currentlyProducingRecipe.progress;
        } else {
            progressSlider.value = 0f;
        }

        bool isAutoProducing = (null != building && building.activeRecipe == recipe && !building.activeRecipe.isManuallyTriggered );

        // Colour precedence is grey for an inactive building first, then the enhanced colour for a
        // bonus above zero, the penalty colour below zero, and otherwise the default.
        if( building.isInactive ) {
            sliderFill.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        } else if( 0 < building.currentBonusProductionRate ) {
            sliderFill.color = enhancedColor;
        } else if( 0 > building.currentBonusProductionRate ) {
            sliderFill.color = penaltyColor;
        } else {
            sliderFill.color = defaultColor;
        }

        UpdateAffordability();
    }

    public void LoadBuildingItem(Building b, RecipeType recipeType) {

        Recipe genericRecipe = Crafting.GetRecipe(recipeType);

        // Upgrade costs depend on the building's level: with upgradeLevel 1 and two entries in the
        // list, the second entry becomes the inputs; when the level reaches the list's count,
        // recipe is not assigned here.
        if(genericRecipe.category == RecipeCategory.Upgrade) {
            Recipe r = new Recipe(recipeType);
            // Update the cost amount;
            List<ItemList> upgradesForBuilding = Data.UpgradesForBuilding(b.type);
            if(b.upgradeLevel < upgradesForBuilding.Count) {
                r.LoadDynamicInput(upgradesForBuilding[b.upgradeLevel]);
                this.recipe = r;
            }
        } else {
            this.recipe = genericRecipe;
        }

        autoIcon.enabled = b.IsAutoProducingRecipe(recipe);

        this.cost = recipe.inputs;

        this.building = b;

        buttonText.text = TextDisplay.LabelForRecipeType(recipe.type);

        // The grid receives this.recipe, so upgrade buttons show the level-specific inputs rather
        // than the generic ones.
        costGrid.LoadBuildingRecipe(this.recipe, b);

        sourceBehaviorTarget = b;

        UpdateAffordability();
    }

    public void UpdateAffordability() {
        costGrid.UpdateAffordability(sourceBehaviorTarget.inventory);

        // Only manual recipes are disabled when unaffordable; automatic ones stay clickable so
        // they can still be chosen.
        if(recipe.isManuallyTriggered) {
            SetDisabledState(!CanAffordRecipe());
        }
    }

    private bool CanAffordRecipe() {
        return GameManager.CanAfford(this.recipe, sourceBehaviorTarget) == CraftResult.Valid;
    }

    public override void OnClick() {
        base.OnClick();

        OnButtonPressed();
    }

    public void OnButtonPressed() {

        // Manual recipes are crafted at once when CanAfford returns Valid; any other result is
        // turned into a message for the player.
        if(this.recipe.isManuallyTriggered) {
            CraftResult r = GameManager.CanAfford(this.recipe, sourceBehaviorTarget);
            if(r == CraftResult.NotEnoughGold) {
                Menu.ShowTimedMessage("Not enough gold, sell more resources at Houses");
            } else if (r == CraftResult.NotEnoughHouses) {
                Menu.ShowTimedMessage("Not enough population capacity - build more houses and supply more goods to them");
            } else if( r == CraftResult.MissingBuildingItems ) {
                Menu.ShowTimedMessage("Missing ingredients, bring more to this building.");
            } else if( r == CraftResult.MissingPlayerItems ) {
                Menu.ShowTimedMessage("Missing ingredients, bring more items to base or storage barns.");
            } else if( r == CraftResult.Valid ) {
                GameManager.SpendRecipe(this.recipe, sourceBehaviorTarget);
                building.OnCrafted( RecipeInstance.Create(this.recipe) );
            } else {
                Debug.Log("invalid: " + r);
                Menu.ShowTimedMessage( TextDisplay.LabelForCraftError(r) );
            }

        } else {
            // it's auto crafting, no manual trigger

            // if same recipe && producing
            if(null != building.currentlyProducingRecipe && this.recipe.type == building.currentlyProducingRecipe.type && ProductionState.None != building.productionState) {

                if(ProductionState.Producing == building.productionState) {
                    Menu.ShowTimedMessage("Already producing");
                } else if (ProductionState.OutputFull == building.productionState) {
                    Menu.ShowTimedMessage("Output capacity full");
                } else if (ProductionState.OuputTempBlocked == building.productionState) {
                    Menu.ShowTimedMessage("No space to output");
                } else if (ProductionState.InputStarved == building.productionState) {
                    Menu.ShowTimedMessage("Missing input ingredients");
                }

                // Can click while already producing - nothing new happens
                return;
            }

            // Switch to this as an intentional toggle switch recipe
            Debug.Log("Actively switch recipe!");
            // The order is stop, set, then try to start, so the building attempts the new recipe
            // at once; the messages below report the cases where it did not begin.
            building.StopProduction();
            building.SetActiveRecipe(recipe.type, true);
            building.TryBeginProduction();

            if (ProductionState.OutputFull == building.productionState) {
                Menu.ShowTimedMessage("Output capacity full");
            } else if (ProductionState.OuputTempBlocked == building.productionState) {
                Menu.ShowTimedMessage("No space to output");
            } else if ( ProductionState.Producing == building.productionState && building.currentlyProducingRecipe.type != recipe.type ) {
                Menu.ShowTimedMessage("Will switch when production complete");
            }

        }

        // Reached after a craft attempt or a recipe switch, but not after the early return for the
        // recipe already in production.
        building.TestAlertState();
        Menu.Instance.actionButtonPanel.Redraw();
    }

    public override void OnHover() {
        base.OnHover();
        Menu.Instance.playerMessagePanel.ShowMessage(TextDisplay.DescriptionForRecipe(recipe.type));
    }

    public override void OnHoverOut() {
        base.OnHoverOut();
        Menu.Instance.playerMessagePanel.ClearPlayerMessage();
    }

    /// <summary>
    /// Highlights this button when its recipe object is the building's active recipe.
    /// </summary>
    public void UpdateSelectionState() {
        SetSelectionState(building.activeRecipe == recipe);
    }

}
