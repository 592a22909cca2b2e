using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HotbarConfigData : PropertyList {
	public int assignedSlot;
}
