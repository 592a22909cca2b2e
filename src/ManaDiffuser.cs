using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManaDiffuser : Structure {
	public Building linkedBuilding;
}
