using System;
using UnityEngine.UI;

/// <summary>
/// The help guide. It pauses the game while open (Menu.AssessMenuPauseState) and closes on Escape.
/// The left column lists the guide categories; choosing one lists its entries, and choosing an
/// entry shows it. Opened with a building or unit selected, it jumps to that entry.
/// </summary>
public class GuideMenu : MenuCategoryListPanel {
	public Text entryTitleText;
	public Text entryText;

	GuideCategory currentCategory;

	public override void Show() {
		if (null == categoryItems) {
			foreach (GuideCategory category in Enum.GetValues(typeof(GuideCategory))) {
				if (GuideCategory.None != category) {
					ListButton b = GetCategoryItem();
					b.loadedObject = category;
					b.buttonText.text = TextDisplay.GetLabel(category);
				}
			}
		}
		// Showing a modal menu clears the selection, so it is read first.
		CursorTarget selected = c.selectedTarget;
		object selectedEntry = null;
		GuideCategory selectedCategory = GuideCategory.Items;
		if (null != selected.building) {
			selectedEntry = selected.building.type;
			selectedCategory = GuideCategory.Buildings;
		} else if (null != selected.agent) {
			selectedEntry = selected.agent.type;
			selectedCategory = GuideCategory.Units;
		}
		base.Show();
		if (null != selectedEntry || GuideCategory.None == currentCategory) {
			ShowCategory(selectedCategory);
			if (null != selectedEntry && null != ListButtonWithObject(selectedEntry)) {
				OnSelectedItem(ListButtonWithObject(selectedEntry));
			}
		}
		if (GameState.InGame == GameManager.Instance.gameState) {
			TutorialManager.Instance.OnGuideActivated();
		}
	}

	// Outside a game the guide was opened from the launch menu, which comes back.
	public void OnClosePressed() {
		Hide();
		if (GameState.InGame != GameManager.Instance.gameState) {
			Menu.BackToRoot();
		}
	}

	// The help key that opened the guide closes it.
	public override void CheckModalHotkeys() {
		if (c.userInput.gameActionSet.Help.WasPressed) {
			Hide();
		}
	}

	public void ShowCategory(GuideCategory category) {
		currentCategory = category;
		SelectCategoryWithObject(category);
		ClearListItems();
		entryTitleText.text = string.Empty;
		entryText.text = string.Empty;
		if (GuideCategory.Items == category) {
			Data.Instance.physicalItemTypes.ForEach(t => AddEntry(t));
		} else if (GuideCategory.Buildings == category) {
			Data.Instance.buildingTypes.FindAll(Data.IsBuildingEnabled).ForEach(t => AddEntry(t));
		} else if (GuideCategory.Structures == category) {
			Data.Instance.structureTypes.FindAll(Structure.IsEnabled).ForEach(t => AddEntry(t));
		} else if (GuideCategory.Units == category) {
			Data.Instance.workerItemTypes.FindAll(Item.IsBuildableByPlayer).ForEach(t => AddEntry(t));
		} else if (GuideCategory.Recipes == category) {
			Recipe.RecipeTypes().FindAll(t => Crafting.GetRecipe(t).enabled).ForEach(t => AddEntry(t));
		} else if (GuideCategory.ProTips == category) {
			// Before the first game there is no tutorial manager; a fresh one holds the same tips.
			TutorialManager tm = TutorialManager.Instance ?? new TutorialManager();
			for (int i = 0; i < tm.proTipsList.Count; i++) {
				ListButton b = GetListItem();
				b.loadedObject = tm.proTipsList[i];
				b.buttonText.text = "Tip " + (i + 1);
			}
		}
		ResetBounds();
	}

	void AddEntry(object entry) {
		ListButton b = GetListItem();
		b.loadedObject = entry;
		b.buttonText.text = TextDisplay.GetLabel(entry);
	}

	public override void OnSelectedCategory(ListButton selectedItem) {
		base.OnSelectedCategory(selectedItem);
		ShowCategory((GuideCategory)selectedItem.loadedObject);
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		base.OnSelectedItem(selectedItem);
		object entry = selectedItem.loadedObject;
		entryTitleText.text = selectedItem.buttonText.text;
		if (entry is RecipeType) {
			entryText.text = TextDisplay.DescriptionForRecipe((RecipeType)entry);
		} else if (entry is string) {
			entryText.text = (string)entry;
		} else {
			entryText.text = string.Empty;
		}
	}
}
