using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel {
	public void Hide() { }
	public void Show() { }
	public void Toggle() { }
}
