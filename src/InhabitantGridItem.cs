using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One worker place of a building: lit when a worker is assigned to it.
/// </summary>
public class InhabitantGridItem : MonoBehaviour {
	public Image icon;

	public void LoadWorker(bool isAssigned) {
		icon.sprite = IconManager.SpriteForItem(ItemType.Worker);
		icon.color = isAssigned ? Color.white : new Color(1f, 1f, 1f, 0.25f);
	}
}
