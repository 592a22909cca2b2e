using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SteamConnector : Structure {
	public void LinkBuilding(Building b) { }
	public static ItemType displayedSteamProgressType;
}
