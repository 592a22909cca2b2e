using UnityEngine;

/// <summary>
/// The moving surface inside a belt's path render; the belt finds it there and hands its renderer
/// to MaterialManager.
/// </summary>
public class BeltSurface : MonoBehaviour {
	public ConveyorBelt parentBelt;
	public MeshRenderer r;
}
