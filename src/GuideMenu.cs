using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideMenu {
	public void Hide() { }
	public bool IsVisible() { return default; }
}
