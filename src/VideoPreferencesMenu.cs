using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoPreferencesMenu : MenuPanel {
	public void ShowMenu(MenuFunction menuFunction) { Show(); }

	public override MenuClassification IsModal() {
		return MenuClassification.ModalDismissable;
	}
}
