using UnityEngine;

/// <summary>
/// Selection panel button that belongs to one rail cart.
/// </summary>
public class RailControlsButton : MonoBehaviour {
	public RailCart cart;
}
