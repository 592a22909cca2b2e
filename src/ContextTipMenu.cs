using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContextTipMenu : MenuPanel {
	public void ShowForCurrentCursor() { }
}
