using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManaPipeStructure : Structure {
	public void LinkBuilding(Building b) { }
	public ItemType elementType;
}
