using UnityEngine;

/// <summary>
/// An invisible box over a missing terrain chunk. The cursor finds it through its collider, the
/// purchase panel offers the chunk, and buying it reveals the chunk.
/// </summary>
public class TerrainRevealTrigger : MonoBehaviour {

	public Coord coord;
	public MeshRenderer highlightRenderer;

	public void OnHighlightStateChanged(bool flag) {
		highlightRenderer.enabled = flag;
	}

	/// <summary>
	/// The highlight is dropped first, so the cursor never keeps this destroyed trigger.
	/// </summary>
	public void Reveal() {
		CustomCursor.Instance.ClearHighlight();
		TerrainManager.Instance.revealTriggers.Remove(coord);
		TerrainManager.Instance.Create(coord, false);
		Destroy(gameObject);
	}
}
