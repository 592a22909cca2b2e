using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

// The base's level, the houses it allows, and its next upgrade: each cost with what the player holds.
public class BaseLevelPanel : MenuPanel {
	public Text levelText;
	public Text houseText;
	public Text progressText;

	// The stock changes all the time, so the figures follow it each frame.
	void Update() {
		UpdateProgress();
	}

	public void UpdateProgress() {
		GameManager gm = GameManager.Instance;
		levelText.text = TextDisplay.Text("Base") + " Lv" + (gm.baseLevel + 1);
		houseText.text = TextDisplay.Text("Houses") + " " + gm.houseCurrent + "/" + (gm.houseMax < 0 ? "-" : gm.houseMax.ToString());
		List<ItemList> upgrades = Data.UpgradesForBuilding(BuildingType.Base);
		if (null == gm.baseToDisplay || gm.baseLevel >= upgrades.Count) {
			progressText.text = string.Empty;
			return;
		}
		StringBuilder builder = new StringBuilder(TextDisplay.Text("Next"));
		foreach (ItemCount cost in upgrades[gm.baseLevel].ItemCountList()) {
			int held = cost.itemType == ItemType.Gold ? gm.playerGold : gm.sharedInventory.Count(cost.itemType);
			builder.Append(" " + TextDisplay.LabelForItem(cost.itemType) + " " + held + "/" + cost.count);
		}
		progressText.text = builder.ToString();
	}
}
