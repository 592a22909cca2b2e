using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryPanel {
	public void Hide() { }
	public void Show() { }
	public bool isStale;
}
