// Stand-in for the file menu's part of Unity's menu prefab: the title, the list of save files (rows labelled
// with the file's name), the name field whose end of edit saves, and the Back button.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	static void FileMenuContents(FileMenu menu) {
		GameObject go = menu.gameObject;
		// The title label is the panel's first child.
		menu.titleText = go.GetComponentInChildren<Text>(true);
		List(menu, RowPrefab<ListButton>("Save File"));
		menu.fileNameInput = Child(go, "File Name", typeof(InputField)).GetComponent<InputField>();
		menu.fileNameInput.textComponent = Label(menu.fileNameInput.gameObject, "Text", "");
		Wire(menu.fileNameInput.onEndEdit, menu, "OnFileNameEntered");
		Button(go, "Back", menu, "OnBackPressed");
	}
}
