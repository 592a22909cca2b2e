/*
 * ShowMenu fills the left column from Preferences for the chosen function. OnSelectedCategory
 * keeps the chosen key in currentKey and lists that key's options. OnSelectedItem stores the
 * picked option under currentKey and refreshes the value label on the selected category row. The
 * steps run in that order: storing an option uses the key and category button that choosing a
 * category set.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The video or the interface preferences: the left column lists each preference with its current
/// value, and choosing one lists its options; choosing an option stores and applies it.
/// </summary>
public class VideoPreferencesMenu : MenuCategoryListPanel {
	public Text titleText;

	string currentKey;

	public void ShowMenu(MenuFunction menuFunction) {
		titleText.text = TextDisplay.GetLabel(menuFunction);
		ClearCategoryItems();
		ClearListItems();
		currentKey = null;
		// Any function other than Interface gets the video keys.
		List<string> keys = MenuFunction.Interface == menuFunction ? Preferences.InterfacePreferenceKeys() : Preferences.VideoPreferenceKeys();
		foreach (string key in keys) {
			// Category rows are CreateGameCategoryItem buttons; the cast reaches their valueLabel.
			CreateGameCategoryItem b = (CreateGameCategoryItem)GetCategoryItem();
			b.loadedObject = key;
			b.buttonText.text = TextDisplay.Text(key);
			b.valueLabel.text = TextDisplay.Text(Preferences.ValueForKey(key));
		}
		Show();
	}

	public override void OnSelectedCategory(ListButton selectedItem) {
		base.OnSelectedCategory(selectedItem);
		currentKey = (string)selectedItem.loadedObject;
		ClearListItems();
		foreach (string option in Preferences.PreferenceOptionsForKey(currentKey)) {
			ListButton b = GetListItem();
			b.loadedObject = option;
			b.buttonText.text = TextDisplay.Text(option);
		}
		// Highlights the option equal to the stored value, so the list opens on the current
		// setting.
		SelectItemWithObject(Preferences.ValueForKey(currentKey));
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		base.OnSelectedItem(selectedItem);
		string value = (string)selectedItem.loadedObject;
		Preferences.SetValueForKey(currentKey, value);
		((CreateGameCategoryItem)selectedCategoryButton).valueLabel.text = TextDisplay.Text(value);
	}

	public void OnBackPressed() {
		Menu.Instance.basicMenu.ShowMenu(MenuFunction.Options);
	}
}
