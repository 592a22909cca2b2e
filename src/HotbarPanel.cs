using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HotbarPanel : MenuPanel {
	public void ActivateSlot(int index) { }
	public void StoreCursorInSlot(int index) { }
	public void DeselectAll() { }
	public void LoadConfigRecord(HotbarConfigRecord hotbarConfigRecord) { }
	public void RefreshAll() { }
}
