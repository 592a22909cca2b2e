/*
 * Displays one item cost as a sprite and a count label, colours the label by affordability, and
 * shows the item tooltip while the pointer is over it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CostIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Image icon;
    public Text textLabel;

    public ItemCount cost;

    public bool isSourcedFromPlayerInventory;

	public void LoadCost(ItemCount cost) {
        // A new ItemCount is built from the argument's type and count; this stored value is what
        // the hover and affordability checks use.
        this.cost = new ItemCount(cost.itemType, cost.count);

        icon.sprite = IconManager.SpriteForItem(cost.itemType);

        // Population shows its raw count and production time a short duration. Upgrades, agents,
        // other utilities and conveyors show no number. Everything else uses the compressed number
        // form.
        if(cost.itemType == ItemType.UtilityPopulationSize) {
            textLabel.text = cost.count.ToString();
        } else if(cost.itemType == ItemType.UtilityProductionTime) {
            textLabel.text = TextDisplay.FormatTimeShort(cost.count);
        } else if(Item.IsUpgrade(cost.itemType) || Item.IsItemAgent(cost.itemType) || Item.IsUtility(cost.itemType) || Item.IsConveyor(cost.itemType)) {
            // No count display
            textLabel.text = string.Empty;
        } else {
            textLabel.text = TextDisplay.CompressedNumber(cost.count);
        }
    }

    /// <summary>
    /// White marks an affordable cost and red an unaffordable one.
    /// </summary>
    public void SetAffordableState(bool affordable) {

        if(affordable) {
            textLabel.color = Color.white;
        } else {
            textLabel.color = Color.red;
        }
    }

    public void OnPointerEnter (PointerEventData eventData) {
        OnHover();
    }

    public void OnPointerExit (PointerEventData eventData) {
        OnHoverOut();
    }

    public void OnHover() {
        Menu.Instance.itemTooltipPanel.ShowItem(cost.itemType);
    }

    public void OnHoverOut() {
        Menu.Instance.itemTooltipPanel.Hide();
    }
}
