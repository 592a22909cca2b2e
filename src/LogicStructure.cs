using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogicStructure : Structure {
	public bool AssessBoolFromParents(LogicGateType logicGateType) { return default; }
	public virtual void FinalizeLoadFromData() { }
	public bool GetBoolState() { return default; }
	public bool IsLinkedToOther(LogicStructure logicStructure) { return default; }
	public static bool IsTrue(float value) { return default; }
	public virtual void ReceiveValue(float valueToProcess) { }
	public void SendPush() { }
	public virtual void SetValue(float value) { }
	public float SumFloatFromParents() { return default; }
	public void ToggleLink(LogicStructure dest) { }
	protected virtual void Update() { }
	public virtual void UpdateDisplay() { }
	public bool currentBoolValue;
	public float currentValue;
	public bool isQueuedForSend;
	public List<LogicStructure> /*guess*/ linkedStructures;
}
