/// <summary>
/// Lists the items a filter can be set to (none, the item groups, then each item) and sets the
/// filter of the selected building or structure to the one clicked.
/// </summary>
public class ItemFilterPanel : FilterConfigPanel {
	ConfigurableItem configurableItem;

	public void ShowFromProperty(ConfigurableItem configurableItem) {
		this.configurableItem = configurableItem;
		ClearListItems();
		AddFilterItem(TextDisplay.LabelForItem(ItemType.None)).loadedItem = ItemType.None;
		foreach (ItemType t in Data.Instance.itemFilters) {
			AddFilterItem(TextDisplay.LabelForItem(t)).loadedItem = t;
		}
		foreach (ItemType t in Data.Instance.physicalItemTypes) {
			AddFilterItem(TextDisplay.LabelForItem(t)).loadedItem = t;
		}
		foreach (ListButton item in listItems) {
			item.SetSelectionState(configurableItem.IsFilterItemSelected((FilterItem)item));
		}
		Show();
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		configurableItem.OnSelectedItem(((FilterItem)selectedItem).loadedItem);
		Hide();
	}
}
