using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PickUpItem : Behavior {
	public void AssignDropoff(TargetData specifiedDropoff) { }
	public void LoadFromTarget(TargetData pickupTarget, List<ItemType> seedTypes) { }
	public GridPos startPosition;
	public TargetData target;
}
