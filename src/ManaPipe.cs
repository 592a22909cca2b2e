using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A pipe cell of the mana layer, also used for steam pipes. pathDirs holds per side 1 for an
/// outlet, -1 for an inlet and 0 for a closed side, as laid by BlockManager.CreatePipesFromCursor.
/// Mana packets prefer the outlets toward a diffuser: traces from each producer set
/// distanceFromDiffuser along the way (BlockManager.ScanAllPipesInList).
/// </summary>
public class ManaPipe : AgentPath {
	public static float debugHeight;

	public List<int> pathDirs;
	public List<int> sortedOutlets;
	public int distanceFromDiffuser;
	public int numNavigableOutlets;

	protected override void Awake() {
		pathDirs = new List<int> { 0, 0, 0, 0 };
		sortedOutlets = new List<int>();
		pathRenders = new GameObject[4];
		base.Awake();
	}

	// Steam pipes carry power; the power network floods through their conduits.
	public override void Initialize() {
		if (type == StructureType.SteamPipe) {
			powerConduit = new PowerConduit(this);
		}
	}

	public override void CalcMetadata() {
		if (null != powerConduit) {
			powerConduit.RecalcNeighbors();
		}
	}

	public override void AddPipeDir(int dirInt, bool isOutlet) {
		pathDirs[dirInt] = isOutlet ? 1 : -1;
	}

	public override void ClearPipeDir(int dirInt) {
		pathDirs[dirInt] = 0;
	}

	// Any open side links to a neighbour; the flow direction is checked by the inlet.
	public override bool HasPathOutletFacing(int outletDir) {
		return pathDirs[outletDir] != 0;
	}

	public override bool HasPathInletFacing(int inletDir) {
		return pathDirs[inletDir] == -1;
	}

	public List<ManaPipe> AllConnectedPipes() {
		return AllAgentPathsConnectedTo(this).OfType<ManaPipe>().ToList();
	}

	public int CalcNumNavigableOutlets() {
		int count = 0;
		for (int dir = 0; dir < pathDirs.Count; dir++) {
			if (pathDirs[dir] == 1 && connectedNeighbors[dir]) {
				count++;
			}
		}
		return count;
	}

	public Structure GetProducer() {
		Structure overlay = block.overlayStructure;
		if (null != overlay && overlay.type == StructureType.ManaProducer) {
			return overlay;
		}
		return null;
	}

	bool IsDiffuser() {
		return null != block.overlayStructure && block.overlayStructure.type == StructureType.ManaDiffuser;
	}

	public void ResetPathData() {
		distanceFromDiffuser = 0;
		sortedOutlets.Clear();
	}

	// Each pipe step costs the same.
	public int ResistanceValue() {
		return 1;
	}

	/// <summary>
	/// Finds the nearest diffuser, or a pipe already known to lead to one, and numbers the pipes
	/// back to this one with their distance from the diffuser, keeping any shorter distance.
	/// </summary>
	public void TraceShortestPathToDiffuser() {
		NavSearchConditionManaPipeOutlet condition = new NavSearchConditionManaPipeOutlet();
		condition.excludeNode = ThisNode;
		List<NavData> path = NavManager.Instance.NavPathToPipeOutlet(ThisNode, condition);
		if (null == path) {
			return;
		}
		int distance = ((ManaPipe)path[path.Count - 1].GetPathStructure()).distanceFromDiffuser;
		for (int i = path.Count - 2; i >= 0; i--) {
			ManaPipe pipe = (ManaPipe)path[i].GetPathStructure();
			distance++;
			if (pipe.distanceFromDiffuser <= 0 || pipe.distanceFromDiffuser > distance) {
				pipe.distanceFromDiffuser = distance;
			}
			distance = pipe.distanceFromDiffuser;
		}
	}

	// Outlets in the order packets try them: a diffuser next door, then the shortest distance,
	// then outlets that lead to no diffuser.
	public void FinalizeSortedPaths() {
		sortedOutlets.Clear();
		for (int dir = 0; dir < pathDirs.Count; dir++) {
			if (pathDirs[dir] == 1) {
				sortedOutlets.Add(dir);
			}
		}
		sortedOutlets = sortedOutlets.OrderBy(OutletPriority).ToList();
	}

	int OutletPriority(int dir) {
		ManaPipe next = matchingNeighborStructures[dir] as ManaPipe;
		if (null == next || (next.distanceFromDiffuser <= 0 && !next.IsDiffuser())) {
			return int.MaxValue;
		}
		return next.distanceFromDiffuser;
	}

	// Pipes on a traced path show the animated mana material.
	public void FinalizePathMaterials() {
		foreach (GameObject render in pathRenders) {
			if (null == render) {
				continue;
			}
			MeshRenderer r = render.GetComponentInChildren<MeshRenderer>();
			if (type == StructureType.SteamPipe) {
				MaterialManager.AssignToSteamPipe(r);
			} else if (distanceFromDiffuser > 0 || null != GetProducer()) {
				MaterialManager.AssignToManaStaticActive(r);
			} else {
				MaterialManager.AssignToManaStatic(r);
			}
		}
	}

	public override void UpdatePathRenders() {
		base.UpdatePathRenders();
		OrientPathRenders();
	}

	// One straight piece per open side, turned toward it.
	public void OrientPathRenders() {
		ClearPathRenders();
		GameObject prefab = type == StructureType.SteamPipe ? PrefabManager.Instance.steamPipeRender : PrefabManager.SubPathPrefab(type, AutoPathType.Straight);
		for (int dir = 0; dir < pathDirs.Count; dir++) {
			if (pathDirs[dir] != 0) {
				pathRenders[dir] = Instantiate(prefab, transform.position, GridData.RotationForDir(dir));
				pathRenders[dir].transform.SetParent(transform, true);
			}
		}
		FinalizePathMaterials();
	}

	public static void QueueDebug(NavData from, NavData to, Color color) {
		if (null != from && null != to) {
			Debug.DrawLine(from.transform.position + new Vector3(0, debugHeight, 0), to.transform.position + new Vector3(0, debugHeight, 0), color, 5);
		}
	}

	public override StructureData GetData() {
		StructureData data = base.GetData();
		data.AddProperty("pathDirs", string.Join(",", pathDirs));
		return data;
	}

	public override void LoadFromData(StructureData data) {
		base.LoadFromData(data);
		pathDirs = data.GetProperty("pathDirs").Split(',').Select(int.Parse).ToList();
	}
}
