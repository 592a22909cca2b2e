using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerNetworkInspectorPanel {
	public void Hide() { }
	public void ShowNetwork(PowerNetwork parentPowerNetwork) { }
}
