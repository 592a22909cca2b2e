using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel {
	public void Hide() { }
	public void Show() { }
}
