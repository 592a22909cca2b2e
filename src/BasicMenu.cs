using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The welcome, game, options and save-prompt menus: a titled list of ButtonFunction rows. A row
/// runs its MenuFunction through ExecuteFunction.
/// </summary>
public class BasicMenu : MenuListPanel {
	public Text titleText;

	// What runs once the player has answered the save prompt (quit or exit without saving).
	public MenuFunction queuedMenuFunction;

	public void ShowMenu(MenuFunction menuFunction) {
		// A prompt left unanswered no longer waits for the next save.
		if (MenuFunction.SavePrompt != menuFunction) {
			queuedMenuFunction = MenuFunction.None;
		}
		Menu.Instance.audioControlsPanel.Hide();
		Show();
		ClearListItems();
		titleText.text = TextDisplay.GetLabel(menuFunction);
		foreach (ButtonFunction entry in EntriesForMenu(menuFunction)) {
			ListButton b = GetListItem();
			b.loadedObject = entry;
			b.buttonText.text = entry.label;
		}
		if (MenuFunction.Welcome == menuFunction) {
			Menu.Instance.homePanel.Show();
		}
	}

	List<ButtonFunction> EntriesForMenu(MenuFunction menuFunction) {
		List<ButtonFunction> entries = new List<ButtonFunction>();
		if (MenuFunction.Welcome == menuFunction) {
			AddEntries(entries, MenuFunction.NewGame, MenuFunction.ResumeLastGame, MenuFunction.Load, MenuFunction.Options, MenuFunction.Help, MenuFunction.Exit);
		} else if (MenuFunction.GameMenu == menuFunction) {
			AddEntries(entries, MenuFunction.ReturnToGame, MenuFunction.Save, MenuFunction.Load, MenuFunction.Options, MenuFunction.Help, MenuFunction.QuitToMain, MenuFunction.Exit);
		} else if (MenuFunction.Options == menuFunction) {
			AddEntries(entries, MenuFunction.Audio, MenuFunction.Video, MenuFunction.Interface, MenuFunction.Controls, MenuFunction.ShowOutputLogLocation);
			entries.Add(new ButtonFunction(TextDisplay.Text("Back"), MenuFunction.Root));
		} else if (MenuFunction.SavePrompt == menuFunction) {
			AddEntries(entries, MenuFunction.Save, queuedMenuFunction);
			entries.Add(new ButtonFunction(TextDisplay.Text("Cancel"), MenuFunction.Root));
		}
		return entries;
	}

	static void AddEntries(List<ButtonFunction> entries, params MenuFunction[] functions) {
		foreach (MenuFunction f in functions) {
			entries.Add(new ButtonFunction(TextDisplay.GetLabel(f), f));
		}
	}

	// The audio controls open beside the options and close with them.
	public override void Hide() {
		Menu.Instance.audioControlsPanel.Hide();
		base.Hide();
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		base.OnSelectedItem(selectedItem);
		ExecuteFunction(((ButtonFunction)selectedItem.loadedObject).function);
	}

	public void ExecuteFunction(MenuFunction menuFunction) {
		Menu menu = Menu.Instance;
		switch (menuFunction) {
			case MenuFunction.Welcome:
				menu.ShowWelcome();
				break;
			case MenuFunction.GameMenu:
			case MenuFunction.Options:
			case MenuFunction.SavePrompt:
				ShowMenu(menuFunction);
				break;
			case MenuFunction.Root:
				Menu.BackToRoot();
				break;
			case MenuFunction.NewGame:
				GameManager.Instance.ShowCreateScreen();
				break;
			case MenuFunction.ResumeLastGame:
				GameManager.Instance.LoadDefault();
				break;
			case MenuFunction.ReturnToGame:
				menu.HideActiveModalPanel();
				Hide();
				break;
			case MenuFunction.Save:
			case MenuFunction.Load:
				Hide();
				menu.fileMenu.ShowMenu(menuFunction);
				break;
			case MenuFunction.Help:
				Hide();
				menu.guideMenu.Show();
				break;
			case MenuFunction.Audio:
				menu.audioControlsPanel.Show();
				break;
			case MenuFunction.Video:
			case MenuFunction.Interface:
				Hide();
				menu.videoPreferencesMenu.ShowMenu(menuFunction);
				break;
			case MenuFunction.Controls:
				menu.controlsMenu.Show();
				break;
			case MenuFunction.QuitToMain:
				PromptOrRun(MenuFunction.QuitWithoutSaving);
				break;
			case MenuFunction.Exit:
				PromptOrRun(MenuFunction.ExitWithoutSaving);
				break;
			case MenuFunction.QuitWithoutSaving:
				queuedMenuFunction = MenuFunction.None;
				GameManager.ClearMap();
				menu.ShowWelcome();
				break;
			case MenuFunction.ExitWithoutSaving:
				Application.Quit();
				break;
			case MenuFunction.ShowOutputLogLocation:
				menu.modalMessagePanel.ShowOKMessage("Output log: " + Path.Combine(Application.dataPath, "output_log.txt"), MenuFunction.Options);
				break;
		}
	}

	// A game with unsaved changes asks first; the answer's rows come from queuedMenuFunction.
	void PromptOrRun(MenuFunction withoutSaving) {
		if (GameManager.Instance.gameState == GameState.InGame && GameManager.Instance.isSaveFileStale) {
			// Hidden first, so that showing the prompt doesn't pass through HideActiveModalPanel.
			Hide();
			queuedMenuFunction = withoutSaving;
			ShowMenu(MenuFunction.SavePrompt);
		} else {
			ExecuteFunction(withoutSaving);
		}
	}

	// The launch menus can't be dismissed; in a game a click outside closes the menu.
	public override MenuClassification IsModal() {
		if (GameManager.Instance.gameState == GameState.InGame) {
			return MenuClassification.ModalDismissable;
		}
		return MenuClassification.ModalPermanent;
	}
}
