using System.Collections.Generic;

/// <summary>
/// A logic structure that watches the nav node at its position plus sensorOffset; the node calls
/// it through NavData.sensors.
/// </summary>
public class SensorStructure : LogicStructure {
	public GridPos sensorOffset;

	NavData sensedNode;

	public void Toggle() {
		currentBoolValue = !currentBoolValue;
		isQueuedForSend = true;
	}

	// A player's activation (ctrl-click) flips the sensor.
	public override void Activate() {
		Toggle();
	}

	// Points the sensor at a world position, stored relative to its own block.
	public void SetOffsetFromWorld(GridPos actionPosition) {
		GridPos p = block.Position;
		sensorOffset = new GridPos(actionPosition.x - p.x, actionPosition.y - p.y, actionPosition.z - p.z);
		RegisterWithSensedNode();
	}

	void RegisterWithSensedNode() {
		UnregisterFromSensedNode();
		sensedNode = NavManager.Instance.GetData(block.Position.Offset(sensorOffset));
		if (null != sensedNode) {
			if (null == sensedNode.sensors) {
				sensedNode.sensors = new List<SensorStructure>();
			}
			sensedNode.sensors.Add(this);
		}
	}

	void UnregisterFromSensedNode() {
		if (null != sensedNode && null != sensedNode.sensors) {
			sensedNode.sensors.Remove(this);
		}
		sensedNode = null;
	}

	public override void OnCreatedFromCursor(StructureType type) {
		base.OnCreatedFromCursor(type);
		RegisterWithSensedNode();
	}

	public override void RemoveFromGame(bool updateMetadata) {
		UnregisterFromSensedNode();
		base.RemoveFromGame(updateMetadata);
	}

	public override StructureData GetData() {
		StructureData data = base.GetData();
		data.AddPosition("sensorOffset", sensorOffset);
		return data;
	}

	public override void LoadFromData(StructureData data) {
		sensorOffset = data.PosForProperty("sensorOffset");
		base.LoadFromData(data);
	}

	// Nav nodes exist only once the loaded world has been processed.
	public override void FinalizeLoadFromData() {
		base.FinalizeLoadFromData();
		RegisterWithSensedNode();
	}
}
