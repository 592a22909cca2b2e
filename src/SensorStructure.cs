using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SensorStructure : LogicStructure {
	public void SetOffsetFromWorld(GridPos actionPosition) { }
	public void Toggle() { }
	public GridPos sensorOffset;
}
