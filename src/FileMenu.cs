using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The save and load menu: it lists the save files; a typed name saves the game, a picked file loads
/// it (in save mode it fills the name field). A save asked for by the save prompt goes on with what
/// the prompt was for.
/// </summary>
public class FileMenu : MenuListPanel {
	public Text titleText;
	public InputField fileNameInput;

	FilePanelMode mode;

	public void ShowMenu(MenuFunction menuFunction) {
		mode = MenuFunction.Load == menuFunction ? FilePanelMode.Load : FilePanelMode.Save;
		Show();
		titleText.text = TextDisplay.GetLabel(menuFunction);
		ClearListItems();
		foreach (FileMetadata f in FileManager.FileNames()) {
			ListButton b = GetListItem();
			b.loadedObject = f;
			b.buttonText.text = f.name;
		}
		fileNameInput.gameObject.SetActive(FilePanelMode.Save == mode);
		if (FilePanelMode.Save == mode) {
			fileNameInput.text = GameManager.Instance.currentFileName;
			fileNameInput.ActivateInputField();
		}
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		base.OnSelectedItem(selectedItem);
		string fileName = ((FileMetadata)selectedItem.loadedObject).name;
		if (FilePanelMode.Load == mode) {
			Hide();
			LoadResult r = GameManager.TryLoad(fileName);
			if (LoadResult.OK != r) {
				Menu.Instance.modalMessagePanel.ShowOKMessage(TextDisplay.LabelForLoadResult(r), MenuFunction.Root);
			}
		} else {
			fileNameInput.text = fileName;
			fileNameInput.ActivateInputField();
		}
	}

	// The name field's end of edit.
	public void OnFileNameEntered(string fileName) {
		if (string.IsNullOrEmpty(fileName)) {
			return;
		}
		Hide();
		if (GameSaveFile.Save(fileName)) {
			Menu.ShowTimedMessage(TextDisplay.Text("Saved") + " " + fileName);
			Menu.Instance.basicMenu.ExecuteFunction(Menu.Instance.basicMenu.queuedMenuFunction);
		}
	}

	public void OnBackPressed() {
		Menu.BackToRoot();
	}

	// F5: saves over the current file; a game not saved yet asks for a name.
	public void QuickSave() {
		string fileName = GameManager.Instance.currentFileName;
		if (null == fileName) {
			ShowMenu(MenuFunction.Save);
		} else if (GameSaveFile.Save(fileName)) {
			Menu.ShowTimedMessage(TextDisplay.Text("Saved") + " " + fileName);
		}
	}

	// F11: the engine's screenshot, into the data folder.
	public void TakeScreenshot() {
		string folder = Path.Combine(Application.persistentDataPath, "Screenshots");
		Directory.CreateDirectory(folder);
		ScreenCapture.CaptureScreenshot(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".png"));
	}
}
