using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EconomyTests {
	static T NewBuilding<T>(BuildingType type) where T : Building {
		if (null == Data.Instance) {
			new Data();
		}
		GameObject go = new GameObject();
		go.AddComponent<Inventory>();
		T b = go.AddComponent<T>();
		b.type = type;
		b.inventory.canExpand = false;
		return b;
	}

	[Fact]
	public void HouseCapacityNeedsAndDemandFollowItsLevel() {
		House h = NewBuilding<House>(BuildingType.Lodge);
		h.InitializeFixedItemSlots();
		Assert.Equal(2, h.CalcCapacity());
		h.CalcAcceptedGoodsCache();
		Assert.Equal(new List<ItemType> { ItemType.Grain, ItemType.Flour, ItemType.Bread }, h.ItemsAccepted());
		Assert.Null(h.NeedForItem(ItemType.Plank));

		// Level 1 (shown as Lv2) adds shelter, Stone included, and 10% consumption speed.
		h.SetUpgradeLevel(1);
		Assert.Equal(4, h.CalcCapacity());
		Assert.Same(h.progressValueShelter, h.NeedForItem(ItemType.Stone));
		Assert.Equal(0.1f, h.bonusProductionRate, 4);

		h.progressValueFood.currentValue = 0.75f;
		List<ItemCount> carried = new List<ItemCount> { new ItemCount(ItemType.Bread, 1), new ItemCount(ItemType.Cloth, 1) };
		Assert.Equal(0.25f, h.HighestDemandForItemInList(carried), 4);

		h.SetUpgradeLevel(4);
		Assert.Equal(14, h.CalcCapacity());
		Assert.Same(h.progressValueLuxury, h.NeedForItem(ItemType.Omnistone));
	}

	[Fact]
	public void MarketSellsTheRichestGoodForTheLowestNeedUnderItsThreshold() {
		Market m = NewBuilding<Market>(BuildingType.Market);
		m.InitializeFixedItemSlots();
		m.inventory.AddItem(ItemType.Bread, 15);
		m.inventory.AddItem(ItemType.Grain, 5);
		m.inventory.AddItem(ItemType.Plank, 1);
		m.UpdateSupply();
		Assert.Equal(20, m.phantomSlots[ItemType.FilterHouseFood].itemCount);
		Assert.Equal(60, m.phantomSlots[ItemType.FilterHouseFood].rawCapacity);
		// A third full: 0.25 + 0.25 / 3; each market level adds 0.15.
		Assert.Equal(0.3333f, m.SellThreshold(ItemType.FilterHouseFood), 3);

		House h = NewBuilding<House>(BuildingType.Lodge);
		h.SetUpgradeLevel(1);
		h.progressValueFood.currentValue = 0.5f;
		h.progressValueShelter.currentValue = 1f;
		Assert.Equal(ItemType.None, m.GoodForHouse(h));
		h.progressValueFood.currentValue = 0.3f;
		Assert.Equal(ItemType.Bread, m.GoodForHouse(h));
		h.progressValueShelter.currentValue = 0.2f;
		Assert.Equal(ItemType.Plank, m.GoodForHouse(h));

		m.upgradeLevel = 2;
		h.progressValueShelter.currentValue = 0.6f;
		Assert.Equal(ItemType.Bread, m.GoodForHouse(h));
	}

	[Fact]
	public void LinkedTilesAndTreesSpeedUpFarmsAndForesters() {
		Farm farm = NewBuilding<Farm>(BuildingType.Farm);
		farm.linkedPositionCount = 3;
		Assert.Equal(1.3f, farm.ProductionSpeed(), 4);
		Forester forester = NewBuilding<Forester>(BuildingType.Forester);
		forester.linkedPositionCount = 4;
		Assert.Equal(1.2f, forester.ProductionSpeed(), 4);
	}
}
