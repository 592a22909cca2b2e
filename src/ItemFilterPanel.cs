using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemFilterPanel {
	public void Hide() { }
	public void ShowFromProperty(ConfigurableItem configurableItem) { }
}
