using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Path that rolls physical items. On a ramp it faces downhill and is one-way; on flat ground it
/// lies straight, or as a corner between two chutes at right angles.
/// </summary>
public class Chute : AgentPath {
	public AutoPathType autoPathType;
	// Exit that items take at a junction of three or more chutes; -1 for none.
	public int derivedMoveDir = -1;

	int renderDir;

	protected override void Awake() {
		base.Awake();
		pathRenders = new GameObject[1];
	}

	public override void Initialize() {
		base.Initialize();
		CalcAutoPathType();
	}

	/// <summary>
	/// Recalculates the junction exit of each chute in the list.
	/// </summary>
	public static void RecalcChutesInList(List<NavData> chuteNavs) {
		foreach (NavData n in chuteNavs) {
			Chute chute = n.GetPathStructure() as Chute;
			if (null != chute) {
				chute.CalcDerivedMoveDir();
			}
		}
	}

	/// <summary>
	/// A fixed one-way exit wins; otherwise the matching neighbour the node slopes down to most.
	/// </summary>
	void CalcDerivedMoveDir() {
		derivedMoveDir = -1;
		NavData n = ThisNode;
		if (null == n) {
			return;
		}
		if (n.specifiedOneWayDirection != -1) {
			derivedMoveDir = n.specifiedOneWayDirection;
			return;
		}
		float lowest = 0f;
		for (int dir = 0; dir < 4; dir++) {
			if (null != n.matchingPathNeighbors[dir] && n.pathSlopes[dir] < lowest) {
				lowest = n.pathSlopes[dir];
				derivedMoveDir = dir;
			}
		}
	}

	void CalcAutoPathType() {
		GroundFillData foundation = BlockManager.Instance.FoundationDataForPos(block.Position);
		if (foundation.fillState == GroundFillState.PartialRamp || foundation.fillState == GroundFillState.SteepRamp) {
			autoPathType = foundation.fillState == GroundFillState.SteepRamp ? AutoPathType.SteepRamp : AutoPathType.Ramp;
			facingDir = foundation.rampDir;
			renderDir = facingDir;
			return;
		}
		autoPathType = AutoPathType.Straight;
		renderDir = facingDir;
		if (numMatchingNeighbors != 2) {
			return;
		}
		for (int d = 0; d < 4; d++) {
			if (matchingNeighbors[d] && matchingNeighbors[(d + 1) % 4]) {
				autoPathType = AutoPathType.Corner;
				renderDir = d;
			}
		}
	}

	public override void UpdatePathRenders() {
		base.UpdatePathRenders();
		ClearPathRenders();
		CalcAutoPathType();
		GameObject prefab = PrefabManager.SubPathPrefab(type, autoPathType);
		if (null == prefab) {
			return;
		}
		GameObject sub = Instantiate(prefab, transform.position, GridData.RotationForDir(renderDir));
		sub.transform.SetParent(transform, true);
		pathRenders[0] = sub;
	}

	public override void CalcMetadata() {
		base.CalcMetadata();
		CalcDerivedMoveDir();
	}

	/// <summary>
	/// Items may leave on any side; the next node decides whether they can go there.
	/// </summary>
	public override bool IsLocalPathOutletForMoveDir(int moveDir, int outletDir) {
		return true;
	}
}
