/*
 * Shows an item by setting its mesh renderer's main texture to the item's icon texture.
 */
using UnityEngine;

public class PhysicalItemRender : MonoBehaviour
{
	public MeshRenderer meshRenderer;

	public void LoadItem (ItemType t) {
		this.meshRenderer.material.mainTexture = IconManager.TextureForItem(t);
	}
}
