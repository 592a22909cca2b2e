using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildMenu : MenuPanel {
	public void TestAlerts() { }
	public void UpdateBuildAffordability() { }
}
