using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HotbarPanel {
	public void DeselectAll() { }
	public void Hide() { }
	public void LoadConfigRecord(HotbarConfigRecord hotbarConfigRecord) { }
	public void RefreshAll() { }
	public void Show() { }
}
