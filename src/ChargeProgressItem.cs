using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChargeProgressItem : GridItem {
	public void LoadProgress(ProgressValue p) { }
}
