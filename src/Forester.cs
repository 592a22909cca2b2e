using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Forester {
	public static int /*weak: inferred from arithmetic only*/ BonusPercentPerTree;
	public static List<GridPos> PotentialLinkedPositions(GridPos origin) { return default; }
}
