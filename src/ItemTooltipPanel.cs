using UnityEngine.UI;

/// <summary>
/// Names the item under the pointer (a cost icon), unless the item tooltips preference is off.
/// </summary>
public class ItemTooltipPanel : MenuPanel {
	public Image iconImage;
	public Text titleText;

	public void ShowItem(ItemType itemType) {
		if (!Preferences.GetBoolValue(Preferences.PrefInterfaceKeyItemTooltips)) {
			return;
		}
		iconImage.sprite = IconManager.SpriteForItem(itemType);
		titleText.text = TextDisplay.LabelForItem(itemType);
		Show();
	}
}
