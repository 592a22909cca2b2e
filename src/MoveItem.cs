using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveItem : Behavior {
	public void AssignTarget(TargetData actualEnd, BehaviorTarget behaviorTarget, List<ItemType> transferItemTypes) { }
	protected virtual TargetData CalcTarget() { return default; }
	protected virtual void OnTransferFailed(ItemTransferResult result) { }
	protected virtual void OnTransferTimerComplete() { }
	public void TryDropOffToCalculatedTarget() { }
	public BehaviorTarget excludeTarget;
	public TargetData target;
	public List<ItemType> validItemTypes;
}
