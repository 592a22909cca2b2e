using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RailStop : Structure {
	public void ConfigureAccess(AccessType accessType) { }
	public static void EvaluateAutoRailStop(GridPos createPos) { }
	public object /*unknown: only passed as object to src TriggerTypeGridItem.Load*/ accessType;
	public PropertyItem<bool> activeState;
}
