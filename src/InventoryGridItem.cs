using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inventory slot as a row: the item (or the type the slot is kept for) and its count out of
/// the slot's capacity.
/// </summary>
public class InventoryGridItem : GridItem {
	public Text countText;
	public BehaviorTarget parentBuilding;

	public void LoadItemSlot(ItemSlot itemSlot) {
		ItemType shownType = (itemSlot.filledItemType == ItemType.None) ? itemSlot.designatedItemType : itemSlot.filledItemType;
		buttonText.text = (shownType == ItemType.None) ? TextDisplay.Text("Empty") : TextDisplay.LabelForItem(shownType);
		iconImage.sprite = IconManager.SpriteForItem(shownType);
		iconImage.enabled = (shownType != ItemType.None);
		countText.text = itemSlot.itemCount + "/" + itemSlot.itemCapacity;
	}
}
