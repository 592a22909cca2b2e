using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item icon with its count, in the player's inventory or an icon grid.
/// </summary>
public class PlayerInventoryItem : MonoBehaviour {
	public Image icon;
	public Text countText;

	public void LoadEmpty() {
		icon.enabled = false;
		countText.text = string.Empty;
	}

	// A slot kept for an item that holds none: the icon without a count.
	public void LoadEmptyDesignatedItem(ItemType designatedItemType) {
		LoadItem(designatedItemType, 0);
		countText.text = string.Empty;
	}

	public void LoadItem(ItemType filledItemType, int itemCount) {
		if (filledItemType == ItemType.None) {
			LoadEmpty();
			return;
		}
		icon.enabled = true;
		icon.sprite = IconManager.SpriteForItem(filledItemType);
		countText.text = TextDisplay.CompressedNumber(itemCount);
	}
}
