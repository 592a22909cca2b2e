using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class House : Building {
	public int CalcCapacity() { return default; }
	public static int DefaultItemCapacity;
	public float HighestDemandForItemInList(List<ItemCount> items) { return default; }
	public int currentHappinessProvided;
	public List<Market> linkedMarkets;
	public ProgressValue progressValueClothing;
	public ProgressValue progressValueFood;
	public ProgressValue progressValueLuxury;
	public ProgressValue progressValueMedicine;
	public ProgressValue progressValueShelter;
}
