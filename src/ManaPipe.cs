using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManaPipe : AgentPath {
	public List<ManaPipe> AllConnectedPipes() { return default; }
	public int /*guess*/ CalcNumNavigableOutlets() { return default; }
	public void FinalizePathMaterials() { }
	public void FinalizeSortedPaths() { }
	public object /*unknown: only compared with null*/ GetProducer() { return default; }
	public void OrientPathRenders() { }
	public static void QueueDebug(NavData visittedNavigationNode, NavData neighborNode, UnityEngine.Color white) { }
	public void ResetPathData() { }
	public int ResistanceValue() { return default; }
	public void TraceShortestPathToDiffuser() { }
	public static float debugHeight;
	public int /*weak: inferred from comparison/OrderBy only*/ distanceFromDiffuser;
	public int /*guess*/ numNavigableOutlets;
	public List<int> pathDirs;
	public List<int> sortedOutlets;
}
