using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerNetworkInspectorPanel : MenuPanel {
	public void ShowNetwork(PowerNetwork parentPowerNetwork) { }
}
