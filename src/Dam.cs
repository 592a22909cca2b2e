/*
 * Logic structure driven by the summed input of its parents. Each frame it reads GetBoolState,
 * sets currentValue from the sum, and reads GetBoolState again. Only when that state flips does it
 * resize the fill mesh and refresh nearby block metadata. FillState reports Water while the state
 * is true and Clear otherwise.
 */
using UnityEngine;

public class Dam : LogicStructure
{
	public GameObject fillMesh;

	protected override void Update () {
		bool wasOpenState = this.GetBoolState();
		currentValue = 0f;
		// Only the sign matters: any sum above zero gives 1, and zero or a negative sum gives 0.
		if (this.SumFloatFromParents() > 0f) {
			//	New "Charge" System
			currentValue = 1f;
		} else {
			//	New "Charge" system
			currentValue = 0f;
		}
		// Mesh and metadata work happens only on a change of state, not every frame.
		if (wasOpenState != this.GetBoolState()) {
			OnStateChanged();
		}
	}

	public void OnStateChanged () {
		// True state gives a low fill of height 0.1, centred at 0.05; false gives height 0.5,
		// centred at 0.25, so each sits on the base.
		if (GetBoolState()) {
			fillMesh.transform.localScale = new Vector3(1f, 0.1f, 1f);
			fillMesh.transform.localPosition = new Vector3(0f, 0.05f, 0f);
		} else {
			fillMesh.transform.localScale = new Vector3(1f, 0.5f, 1f);
			fillMesh.transform.localPosition = new Vector3(0f, 0.25f, 0f);
		}

		BlockManager.Instance.UpdateMetadataNear(block);
	}

	public override GroundFillState FillState () {
		if (GetBoolState()) {
			return GroundFillState.Water;
		}
		return GroundFillState.Clear;
	}
}
