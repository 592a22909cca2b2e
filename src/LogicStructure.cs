using System.Collections.Generic;

/// <summary>
/// A node of a logic circuit. Links run from this structure to linkedStructures, which list it
/// among their parentStructures. A structure whose value changes sets isQueuedForSend, and its
/// next Update passes currentValue to every linked structure's ReceiveValue.
/// </summary>
public class LogicStructure : Structure {
	public float currentValue;
	public bool isQueuedForSend;
	public List<LogicStructure> linkedStructures = new List<LogicStructure>();
	public List<LogicStructure> parentStructures = new List<LogicStructure>();

	// Links read back from a save, resolved in FinalizeLoadFromData once every structure exists.
	List<GridPos> loadedLinks;

	// The bool view of currentValue: true is any positive value, and setting it stores 1 or 0.
	public bool currentBoolValue {
		get { return IsTrue(currentValue); }
		set { currentValue = value ? 1f : 0f; }
	}

	public static bool IsTrue(float value) {
		return value > 0f;
	}

	public bool GetBoolState() {
		return currentBoolValue;
	}

	protected virtual void Update() {
		if (isQueuedForSend) {
			SendValue();
		}
	}

	public void SendValue() {
		isQueuedForSend = false;
		foreach (LogicStructure ls in linkedStructures.ToArray()) {
			ls.ReceiveValue(currentValue);
		}
		UpdateDisplay();
	}

	// Pushes activate each linked structure, as a ctrl-click on it does.
	public void SendPush() {
		foreach (LogicStructure ls in linkedStructures.ToArray()) {
			ls.Activate();
		}
	}

	// By default a received value is taken over and passed on.
	public virtual void ReceiveValue(float valueToProcess) {
		currentValue = valueToProcess;
		isQueuedForSend = true;
	}

	// A set signal (LogicFunctionSet) replaces the value without passing it on.
	public virtual void SetValue(float value) {
		currentValue = value;
		UpdateDisplay();
	}

	public virtual void UpdateDisplay() {
	}

	public bool IsLinkedToOther(LogicStructure logicStructure) {
		return linkedStructures.Contains(logicStructure);
	}

	public void ToggleLink(LogicStructure dest) {
		if (IsLinkedToOther(dest)) {
			linkedStructures.Remove(dest);
			dest.parentStructures.Remove(this);
		} else {
			linkedStructures.Add(dest);
			dest.parentStructures.Add(this);
		}
	}

	public float SumFloatFromParents() {
		float sum = 0f;
		foreach (LogicStructure ls in parentStructures) {
			sum += ls.currentValue;
		}
		return sum;
	}

	// Combines the parents' bool states; with no parents only the inverting gates give true.
	public bool AssessBoolFromParents(LogicGateType logicGateType) {
		int numTrue = 0;
		foreach (LogicStructure ls in parentStructures) {
			if (ls.currentBoolValue) {
				numTrue++;
			}
		}
		bool all = parentStructures.Count > 0 && numTrue == parentStructures.Count;
		bool odd = numTrue % 2 == 1;
		switch (logicGateType) {
			case LogicGateType.And: return all;
			case LogicGateType.Or: return numTrue > 0;
			case LogicGateType.Not: return numTrue == 0;
			case LogicGateType.Nand: return !all;
			case LogicGateType.Nor: return numTrue == 0;
			case LogicGateType.Xor: return odd;
			case LogicGateType.Xnor: return !odd;
		}
		return false;
	}

	public override void RemoveFromGame(bool updateMetadata) {
		foreach (LogicStructure ls in linkedStructures) {
			ls.parentStructures.Remove(this);
		}
		foreach (LogicStructure ls in parentStructures) {
			ls.linkedStructures.Remove(this);
		}
		linkedStructures.Clear();
		parentStructures.Clear();
		base.RemoveFromGame(updateMetadata);
	}

	public override StructureData GetData() {
		StructureData data = base.GetData();
		data.AddFloat("value", currentValue);
		List<GridPos> links = new List<GridPos>();
		foreach (LogicStructure ls in linkedStructures) {
			links.Add(ls.block.Position);
		}
		// An empty list is left out; it would read back as one unreadable position.
		if (links.Count > 0) {
			data.AddPosList("links", links);
		}
		return data;
	}

	public override void LoadFromData(StructureData data) {
		base.LoadFromData(data);
		currentValue = data.FloatProperty("value");
		loadedLinks = data.PosListForProperty("links");
		BuildingManager.Instance.structureFinalizeQueue.Add(this);
		UpdateDisplay();
	}

	public virtual void FinalizeLoadFromData() {
		if (null == loadedLinks) {
			return;
		}
		foreach (GridPos p in loadedLinks) {
			Block b = BlockManager.Instance.GetBlock(p);
			LogicStructure ls = null == b ? null : b.GetLogicStructure();
			if (null != ls && !IsLinkedToOther(ls)) {
				ToggleLink(ls);
			}
		}
		loadedLinks = null;
	}
}
