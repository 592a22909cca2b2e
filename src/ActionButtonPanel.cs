using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionButtonPanel : MenuPanel {
	public void Redraw() { }
	public void Refresh() { }
	public void Show(CursorTarget selectedTarget) { }
}
