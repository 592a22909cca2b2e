using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NumberInputPanel : MenuPanel {
	public void ShowProperty(ConfigurableFloat configurableFloat) { }
}
