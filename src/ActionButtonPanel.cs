using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionButtonPanel {
	public void Redraw() { }
	public void Refresh() { }
	public void Show(CursorTarget selectedTarget) { }
}
