using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManaConsumer : Structure {
	public void LinkBuilding(Building building) { }
	public bool TryDisperse(ManaPipeItem manaPipeItem) { return default; }
}
