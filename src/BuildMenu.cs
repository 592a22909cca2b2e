using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildMenu : MonoBehaviour {
	public void Hide() { }
	public bool IsVisible() { return default; }
	public void TestAlerts() { }
	public void UpdateBuildAffordability() { }
}
