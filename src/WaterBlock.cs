using UnityEngine;

/// <summary>
/// The older finite water cell: a fill level on a block, drawn as a box scaled to the fill.
/// </summary>
public class WaterBlock : MonoBehaviour {

	public Block block;
	public float fill;
	public float fillThisUpdate;
	public bool isAtRest;
	public bool isSource;

	public void UpdateRender() {
		transform.localScale = new Vector3(1f, fill * GridPos.blockHeight, 1f);
	}
}
