using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContextTipMenu {
	public void Hide() { }
	public void ShowForCurrentCursor() { }
}
