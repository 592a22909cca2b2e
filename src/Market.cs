using System.Collections.Generic;

// Holds goods for the houses it is linked to, and sells them to linked houses waiting in the
// consumption queue once a need falls low enough.
public class Market : Building {
	public static int MaxMarketRadius = 10;
	public static int MaxMarketPath = 15;

	// Supply per goods category: the market's slots of that category added together.
	public Dictionary<ItemType, ItemSlot> phantomSlots;

	protected override void Awake() {
		base.Awake();
		linkedPositions = new List<GridPos>();
		phantomSlots = new Dictionary<ItemType, ItemSlot>();
		foreach (ItemType category in Data.Instance.houseGoodTypes) {
			phantomSlots[category] = new ItemSlot(SlotType.Storage, category, 0) { filledItemType = category };
		}
	}

	protected override void Update() {
		base.Update();
		UpdateSupply();
		if (!TimeManager.isPaused) {
			SellToHouses();
		}
	}

	public void UpdateSupply() {
		foreach (ItemSlot supply in phantomSlots.Values) {
			supply.itemCount = 0;
			supply.rawCapacity = 0;
		}
		foreach (ItemSlot s in inventory.itemSlotList.itemSlots) {
			foreach (KeyValuePair<ItemType, ItemSlot> pair in phantomSlots) {
				if (Item.MatchesFilter(s.designatedItemType, pair.Key)) {
					pair.Value.itemCount += s.itemCount;
					pair.Value.rawCapacity += s.rawCapacity;
					pair.Value.itemCapacity = pair.Value.rawCapacity;
				}
			}
		}
	}

	public override void CalcAcceptedGoodsCache() {
		acceptedGoodsCache.Clear();
		foreach (ItemSlot s in inventory.itemSlotList.itemSlots) {
			acceptedGoodsCache.Add(s.designatedItemType);
		}
	}

	// Sells sooner with each upgrade level and the fuller the supply of the category.
	public float SellThreshold(ItemType category) {
		ItemSlot supply = phantomSlots[category];
		float fill = supply.rawCapacity > 0 ? (float)supply.itemCount / supply.rawCapacity : 0f;
		return 0.25f + 0.15f * upgradeLevel + 0.25f * fill;
	}

	// The house's lowest need at or under the threshold that this market stocks, met with the
	// best good held (category contents go from cheapest to richest).
	public ItemType GoodForHouse(House h) {
		ItemType result = ItemType.None;
		float lowest = float.MaxValue;
		foreach (ProgressValueHappiness need in h.needs) {
			if (need.consumptionSpeed <= 0f || need.currentValue > SellThreshold(need.progressType) || need.currentValue >= lowest) {
				continue;
			}
			List<ItemType> goods = Data.Instance.goodsCategoryContents[need.progressType];
			for (int i = goods.Count - 1; i >= 0; i--) {
				if (inventory.Count(goods[i]) > 0) {
					result = goods[i];
					lowest = need.currentValue;
					break;
				}
			}
		}
		return result;
	}

	void SellToHouses() {
		foreach (House h in new List<House>(BuildingManager.Instance.houseConsumptionQueue)) {
			if (!h.linkedMarkets.Contains(this) || h.productionState == ProductionState.Producing) {
				continue;
			}
			ItemType good = GoodForHouse(h);
			if (good != ItemType.None) {
				h.BuyGood(this, good);
			}
		}
	}

	public override void FinalizeLinkedPositions() {
		base.FinalizeLinkedPositions();
		foreach (GridPos p in linkedPositions) {
			House h = BlockManager.Instance.GetBlock(p).building as House;
			if (null != h && !h.linkedMarkets.Contains(this)) {
				h.linkedMarkets.Add(this);
			}
		}
	}

	public override void RemoveFromGame(bool updateMetadata) {
		foreach (Building b in BuildingManager.Houses()) {
			((House)b).linkedMarkets.Remove(this);
		}
		base.RemoveFromGame(updateMetadata);
	}
}
