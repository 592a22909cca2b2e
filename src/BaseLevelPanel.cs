using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseLevelPanel : MenuPanel {
	public void UpdateProgress() { }
}
