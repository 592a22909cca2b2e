using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildActionPanel : MenuPanel {
	public void ClearAlerts() { }
	public void OnSelectPressed() { c.RevertToSelect(); }
	public void SetBuildItem(CursorAction primaryAction) { }
	public void TestAlerts() { }
	public ActionStatusBar /*invented*/ actionStatusBar;
	public bool isStale;
	public StatusBarBounceEffect /*invented*/ statusBarBounceEffect;
}
