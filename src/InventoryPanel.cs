using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The player's stock while in game: gold and population on top, then every item held in the shared
/// inventory. Whatever changes the stock marks it stale; it is redrawn on its next update.
/// </summary>
public class InventoryPanel : MenuPanel {
	public LayoutGroup inventoryGrid;
	public bool isStale;

	public override void Show() {
		base.Show();
		isStale = true;
	}

	void Update() {
		if (isStale) {
			Redraw();
		}
	}

	void Redraw() {
		isStale = false;
		GameManager gm = GameManager.Instance;
		Menu.ClearGrid(inventoryGrid);
		Menu.Instance.AddPlayerInventoryHeaderItem(inventoryGrid).Load(TextDisplay.LabelForItem(ItemType.Gold), TextDisplay.CompressedNumber(gm.playerGold));
		Menu.Instance.AddPlayerInventoryHeaderItem(inventoryGrid).Load(TextDisplay.Text("Population"), gm.populationCurrent + "/" + gm.populationMax);
		List<ItemCount> counts = gm.sharedInventory.ItemCountList();
		counts.Sort((a, b) => a.itemType.CompareTo(b.itemType));
		foreach (ItemCount c in counts) {
			if (c.itemType != ItemType.Gold && c.count > 0) {
				Menu.AddPlayerInventoryGridItem(inventoryGrid).LoadItem(c.itemType, c.count);
			}
		}
	}
}
