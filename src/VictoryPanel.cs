using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VictoryPanel {
	public bool IsVisible() { return default; }
	public void Show() { }
}
