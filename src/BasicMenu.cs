using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasicMenu {
	public void ExecuteFunction(MenuFunction menuFunction) { }
	public void Hide() { }
	public bool IsVisible() { return default; }
	public void ShowMenu(MenuFunction menuFunction) { }
	public MenuFunction queuedMenuFunction;
}
