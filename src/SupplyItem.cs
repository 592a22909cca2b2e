using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SupplyItem : Behavior {
	public void ConfigureSupply(TargetData actualEnd) { }
	public Behavior calculatedBehavior; /*same field in src CompoundBehavior*/
}
