using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionStatusBar : MonoBehaviour {
	public void LoadStructureCount(StructureType type, int count) { }
	public CostGrid costGrid;
}
