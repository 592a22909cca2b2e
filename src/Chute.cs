using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Chute : AgentPath {
	public static void RecalcChutesInList(List<NavData> chuteNavs) { }
	public AutoPathType autoPathType;
	public int derivedMoveDir;
}
