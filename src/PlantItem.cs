using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlantItem : Behavior {
	public void ConfigurePlant(List<ItemType> transferItemTypes, UnityEngine.Vector3 vector3) { }
	public TargetData target;
}
