using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemFilterPanel : MenuPanel {
	public void ShowFromProperty(ConfigurableItem configurableItem) { }
}
