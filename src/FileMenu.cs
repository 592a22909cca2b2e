using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FileMenu : MenuPanel {
	public void ShowMenu(MenuFunction menuFunction) { Show(); }
	public void QuickSave() { }
	public void TakeScreenshot() { }

	public override MenuClassification IsModal() {
		return MenuClassification.ModalDismissable;
	}
}
