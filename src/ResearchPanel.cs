// The research list (R): each research open to the player, with the knowledge gathered towards it.
public class ResearchPanel : MenuListPanel {
	public override void Show() {
		base.Show();
		Refresh();
	}

	// R closes the list again; as a modal menu it takes the keys while open.
	public override void CheckModalHotkeys() {
		if (c.userInput.gameActionSet.ResearchMenu.WasPressed) {
			Hide();
		}
	}

	public void Refresh() {
		ClearListItems();
		foreach (RecipeType type in Research.ResearchRecipes()) {
			if (!Crafting.GetRecipe(type).enabled || !Research.IsRecipeUnlocked(type)) {
				continue;
			}
			ItemType knowledge = Research.ResearchResultFromRecipe(type);
			ListButton row = GetListItem();
			row.loadedObject = type;
			row.buttonText.text = TextDisplay.LabelForRecipeType(type) + " " + (Research.IsCompleted(knowledge) ? TextDisplay.Text("Complete")
				: GameManager.Instance.researchInventory.Count(knowledge) + "/" + Research.MaxCountForResearchType(knowledge));
		}
	}
}
