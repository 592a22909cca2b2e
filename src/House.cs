using System.Collections.Generic;
using UnityEngine;

// A Lodge (or House2..5). It buys goods one at a time, from its own slots or from a linked market,
// and keeps a satisfaction meter per goods category; each meter with any fill gives one happiness.
public class House : Building {
	public static int DefaultItemCapacity = 10;
	// Stamina a sleeping worker inside gets back per second.
	public static float StaminaRestoreRate = 10f;

	public int currentHappinessProvided;
	public List<Market> linkedMarkets;
	public List<ProgressValueHappiness> needs;

	public ProgressValue progressValueFood;
	public ProgressValue progressValueShelter;
	public ProgressValue progressValueClothing;
	public ProgressValue progressValueMedicine;
	public ProgressValue progressValueLuxury;

	protected override void Awake() {
		base.Awake();
		linkedPositions = new List<GridPos>();
		linkedMarkets = new List<Market>();
		needs = new List<ProgressValueHappiness>();
		progressValueFood = AddNeed(ItemType.FilterHouseFood);
		progressValueShelter = AddNeed(ItemType.FilterHouseShelter);
		progressValueClothing = AddNeed(ItemType.FilterHouseClothing);
		progressValueMedicine = AddNeed(ItemType.FilterHouseMedicine);
		progressValueLuxury = AddNeed(ItemType.FilterHouseLuxury);
		ApplyConsumptionRates();
		occupantManager = new OccupantManager(ItemType.Worker, CalcCapacity());
	}

	ProgressValue AddNeed(ItemType category) {
		ProgressValueHappiness need = new ProgressValueHappiness(category);
		needs.Add(need);
		return need;
	}

	static float[] ConsumptionRates(ItemType category) {
		switch (category) {
			case ItemType.FilterHouseShelter:
				return Data.HouseShelterConsumptionRates;
			case ItemType.FilterHouseClothing:
				return Data.HouseClothingConsumptionRates;
			case ItemType.FilterHouseMedicine:
				return Data.HouseMedicineConsumptionRates;
			case ItemType.FilterHouseLuxury:
				return Data.HouseLuxuryConsumptionRates;
		}
		return Data.HouseFoodConsumptionRates;
	}

	// A zero rate means the house has no need of that category at its level.
	void ApplyConsumptionRates() {
		foreach (ProgressValueHappiness need in needs) {
			need.consumptionSpeed = ConsumptionRates(need.progressType)[upgradeLevel];
		}
	}

	public int CalcCapacity() {
		return Data.HouseCapacityProvided[upgradeLevel];
	}

	public override void SetUpgradeLevel(int level) {
		base.SetUpgradeLevel(level);
		ApplyConsumptionRates();
	}

	// The need a good serves at this level, or null when the house does not take it.
	public ProgressValueHappiness NeedForItem(ItemType good) {
		foreach (ProgressValueHappiness need in needs) {
			if (need.consumptionSpeed > 0f && Item.MatchesFilter(good, need.progressType)) {
				return need;
			}
		}
		return null;
	}

	public override void CalcAcceptedGoodsCache() {
		acceptedGoodsCache.Clear();
		foreach (ProgressValueHappiness need in needs) {
			if (need.consumptionSpeed > 0f) {
				acceptedGoodsCache.AddRange(Data.Instance.goodsCategoryContents[need.progressType]);
			}
		}
	}

	public override float DemandForItem(ItemType itemType) {
		ProgressValueHappiness need = NeedForItem(itemType);
		return null == need ? 0f : need.RemainingCapacity();
	}

	public float HighestDemandForItemInList(List<ItemCount> items) {
		float result = 0f;
		foreach (ItemCount ic in items) {
			if (inventory.HasSpaceForItem(ic.itemType)) {
				result = Mathf.Max(result, DemandForItem(ic.itemType));
			}
		}
		return result;
	}

	// Goods delivered here are bought as soon as the last one is used up, the most needed first.
	// With none, the house waits in the consumption queue for a linked market.
	public override void CalcProductionState() {
		if (activeRecipe == null) {
			StopProduction();
			return;
		}

		ItemType good = ItemType.None;
		float bestDemand = -1f;
		foreach (ItemType t in inventory.UniqueOwnedItems()) {
			if (null != NeedForItem(t) && DemandForItem(t) > bestDemand) {
				good = t;
				bestDemand = DemandForItem(t);
			}
		}
		if (good != ItemType.None) {
			BuyGood(this, good);
			return;
		}

		productionState = ProductionState.InputStarved;
		if (!BuildingManager.Instance.houseConsumptionQueue.Contains(this)) {
			BuildingManager.Instance.houseConsumptionQueue.Add(this);
		}
	}

	public void BuyGood(Building source, ItemType good) {
		ConsumeAndBeginProduction(new List<ItemCount> { new ItemCount(good, 1) }, null, source);
	}

	// The good is paid for at its sell value, and used up over its consumption time.
	protected override void ConsumeAndBeginProduction(List<ItemCount> inputs, List<ItemCount> outputs, Building sourceBuilding) {
		BuildingManager.Instance.houseConsumptionQueue.Remove(this);
		base.ConsumeAndBeginProduction(inputs, outputs, sourceBuilding);
		GameManager.Instance.ModifyPlayerResource(ItemType.Gold, Item.SellValueForItem(inputs[0].itemType));
		SoundManager.PlaySoundEffect(SoundEffectType.SellGoods);
	}

	public override float ProductionSpeed() {
		if (null != currentlyProducingRecipe && currentlyProducingRecipe.inputs.Count > 0) {
			baselineProductionTime = Item.ConsumptionTimeForItem(currentlyProducingRecipe.inputs[0].itemType);
		}
		return base.ProductionSpeed();
	}

	ProgressValueHappiness ConsumedNeed() {
		if (productionState != ProductionState.Producing || null == currentlyProducingRecipe || currentlyProducingRecipe.inputs.Count == 0) {
			return null;
		}
		return NeedForItem(currentlyProducingRecipe.inputs[0].itemType);
	}

	protected override void Update() {
		base.Update();
		if (TimeManager.isPaused) {
			return;
		}
		UpdateNeeds(TimeManager.deltaGameTime);
	}

	// The meter of the good being consumed stays full; the others drain at their level's rate per
	// production tick.
	public void UpdateNeeds(float deltaTime) {
		ProgressValueHappiness consumed = ConsumedNeed();
		int happiness = 0;
		foreach (ProgressValueHappiness need in needs) {
			if (need.consumptionSpeed <= 0f) {
				need.happinessModifier = 0;
				continue;
			}
			if (need == consumed) {
				need.currentValue = 1f;
			} else {
				need.ModifyValue(-need.consumptionSpeed * deltaTime / Data.BuildingAutoOutputFrequency);
			}
			int modifier = need.currentValue > 0f ? 1 : 0;
			if (modifier != need.happinessModifier && !GameManager.Instance.isLoading) {
				ShowHappinessAlert(need, modifier - need.happinessModifier);
			}
			need.happinessModifier = modifier;
			happiness += modifier;
		}

		if (happiness != currentHappinessProvided) {
			currentHappinessProvided = happiness;
			if (!GameManager.Instance.isLoading) {
				GameManager.Instance.CalculateHappiness();
			}
		}
	}

	void ShowHappinessAlert(ProgressValueHappiness need, int change) {
		TemporaryAlert alert = Menu.GetAlert<TemporaryAlert>(Menu.Instance.happinessAlertPrefab);
		alert.text.text = change > 0 ? "+" + change : change.ToString();
		alert.iconImage.sprite = IconManager.SpriteForItem(need.progressType);
		alert.target = transform;
	}

	public override void FinalizeLinkedPositions() {
		base.FinalizeLinkedPositions();
		linkedMarkets.Clear();
		foreach (GridPos p in linkedPositions) {
			Market m = BlockManager.Instance.GetBlock(p).building as Market;
			if (null != m && !linkedMarkets.Contains(m)) {
				linkedMarkets.Add(m);
			}
		}
	}

	// Sleeping workers inside get their stamina back, then leave.
	protected override void ProcessInhabitants() {
		List<ItemAgent> inhabitants = occupantManager.inhabitants;
		for (int i = inhabitants.Count - 1; i >= 0; i--) {
			Person p = inhabitants[i] as Person;
			if (null == p || !p.isSleeping) {
				continue;
			}
			p.stamina = Mathf.Min(p.maxStamina, p.stamina + StaminaRestoreRate * TimeManager.deltaGameTime);
			if (p.stamina >= p.maxStamina) {
				p.WakeUp();
				p.TryUninhabit();
			}
		}
	}

	public override BuildingData GetData() {
		BuildingData data = base.GetData();
		foreach (ProgressValueHappiness need in needs) {
			data.AddFloat(need.progressType.ToString(), need.currentValue);
		}
		return data;
	}

	public override void LoadFromData(BuildingData data) {
		base.LoadFromData(data);
		foreach (ProgressValueHappiness need in needs) {
			if (data.HasProperty(need.progressType.ToString())) {
				need.currentValue = data.FloatProperty(need.progressType.ToString());
			}
		}
		UpdateNeeds(0f);
	}
}
