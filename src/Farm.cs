using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Farm : Building {
	public static int /*weak: inferred from arithmetic only*/ BonusPercentPerFarmTile;
	public static List<GridPos> PotentialLinkedPositions(GridPos origin) { return default; }
}
