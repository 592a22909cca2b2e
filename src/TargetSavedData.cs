using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetSavedData {
	public bool isSpecified;
	public bool isTargetingStructure;
	public string itemType;
	public string nodeString;
	public uint targetID;
}
