/*
 * Builds one crafting recipe from a RecipeType: its item inputs and outputs, crafting time, unlock
 * requirements, enabled flag and category, then copies the item lists into cached lists that the
 * filter queries and UI text read. The constructor and ReloadRecipe both run LoadRecipe and then
 * FinalizeMetadata. LoadDynamicInput swaps the inputs and reruns FinalizeMetadata. Every output
 * goes through AddOutput, which also sets the category and, for agent outputs, adds a population
 * cost input. The cached lists only match inputs and outputs after FinalizeMetadata has run, so
 * any change to the item lists must be followed by it.
 */
using System.Collections.Generic;
using System.Text;

public class Recipe {
	public RecipeType type;  // type of the recipe
	public RecipeCategory category;

	/// <summary>
	/// Filled only through AddInput, so ReplaceWithFilter and the agent population cost both land
	/// here.
	/// </summary>
	public ItemList inputs; // items used in the recipe
	public ItemList outputs; // items resulting from the recipe
	/// <summary>
	/// Set by LoadRecipe to 5 before the switch, so any case that does not assign it (for example
	/// ExtractGemShards or the Upgrade cases) keeps 5.
	/// </summary>
	public float craftingTime;

	/// <summary>
	/// Snapshot of inputs as an ItemCount list, rebuilt by FinalizeMetadata; the Has/Is queries and
	/// UI text read this, not inputs, so it lags behind inputs until FinalizeMetadata runs again.
	/// </summary>
	public List<ItemCount> cachedInput;
	/// <summary>
	/// Snapshot of outputs, rebuilt by FinalizeMetadata; GenericLabel and GenericDescription depend
	/// on its order, taking entry 0 as the main product.
	/// </summary>
	public List<ItemCount> cachedOutput;

	public bool suppressNotification; // flag if the notification of crafting success should be suppressed

	/// <summary>
	/// One item type per entry of cachedInput, in the same order; IsInputIngredient scans this
	/// list.
	/// </summary>
	public List<ItemType> uniqueInputs;
	/// <summary>
	/// One item type per entry of cachedOutput, in the same order.
	/// </summary>
	public List<ItemType> uniqueOutputs;

	/// <summary>
	/// Unlock conditions added by LoadRecipe, such as a finished research or a building count; this
	/// class only collects them and never evaluates them.
	/// </summary>
	public List<Requirement> requirements;
	/// <summary>
	/// Set only by AddOutput, and only when the output is a conveyor or an item agent; otherwise it
	/// stays at its default.
	/// </summary>
	public ItemType agentOutput;

	/// <summary>
	/// Starts true in the constructor and in ReloadRecipe; LoadRecipe may then clear it by game
	/// setting, and ResearchWaterPower assigns it straight from allowWaterPower.
	/// </summary>
	public bool enabled;
	/// <summary>
	/// Assigned only by the Package and Unpackage cases; every other recipe leaves it null.
	/// </summary>
	public string overrideLocalizationKey;

	/// <summary>
	/// Crafting time shared by the BuyFertilizer, BuyStoneSlabs and BuyGrain cases, so changing it
	/// retunes all three at once.
	/// </summary>
	static float sellDuration = 15;

	/// <summary>
	/// Lists are allocated before LoadRecipe because AddInput, AddOutput and requirements.Add write
	/// straight into them. FinalizeMetadata comes last so the caches see the fully loaded items.
	/// </summary>
	public Recipe(RecipeType type) {
		inputs = new ItemList();
		outputs = new ItemList();

		cachedInput = new List<ItemCount>();
		cachedOutput = new List<ItemCount>();

		uniqueInputs = new List<ItemType>();
		uniqueOutputs = new List<ItemType>();

		requirements = new List<Requirement>();
		enabled = true;

		LoadRecipe(type);

		FinalizeMetadata();
	}

	/// <summary>
	/// LoadRecipe only appends to inputs, outputs and requirements, and only ever lowers enabled
	/// (except the water power case), so those four are reset first; otherwise a reload would stack
	/// new entries on top of the old ones. category, agentOutput and overrideLocalizationKey are
	/// not reset here.
	/// </summary>
	public void ReloadRecipe() {
		inputs.Clear();
		outputs.Clear();
		requirements.Clear();
		enabled = true;

		// Reads the game settings again, so a reload picks up changed flags such as
		// addGoldCostToCrafting or useKnowledgeFilter.
		LoadRecipe(type);

		FinalizeMetadata();
	}

	/// <summary>
	/// One input of inputCount and one output of count 1. Going through AddOutput means the
	/// category and any agent population cost are applied just as for hand-written cases; e.g.
	/// SawPlank gives Wood x2 in, Plank x1 out.
	/// </summary>
	public void LoadBasic(ItemType inputItem, int inputCount, ItemType outputItem) {
		AddInput(inputItem, inputCount);
		AddOutput(outputItem);
	}

	/// <summary>
	/// The single path for adding inputs, used by the recipe cases, the population cost and
	/// ReplaceWithFilter alike.
	/// </summary>
	void AddInput(ItemType itemType, int count) {
		inputs.AddItem(itemType, count);
	}

	/// <summary>
	/// Shorthand for a single unit of output, still routed through the overload that sets the
	/// category.
	/// </summary>
	void AddOutput(ItemType itemType) {
		AddOutput(itemType, 1);
	}

	/// <summary>
	/// Replaces every input with the given list while leaving outputs, requirements and category as
	/// they are. Clearing inputs also drops any gold, population or filter-converted input that
	/// LoadRecipe added, unless dynamicInput carries them again. No knowledge filter replacement
	/// runs on this path.
	/// </summary>
	public void LoadDynamicInput(ItemList dynamicInput) {
		inputs.Clear();
		foreach (KeyValuePair<ItemType, int> pair in dynamicInput.items) {
			AddInput(pair.Key, pair.Value);
		}
		// Needed so the cached lists and unique lists show the new inputs; without it filter
		// queries would still see the old ones.
		FinalizeMetadata();
	}

	/// <summary>
	/// Adds the output, then sets category by testing the item in a fixed order: agent or conveyor,
	/// research, filter, upgrade, utility, gold. Each call can overwrite category, so with several
	/// outputs the last one that matches a branch wins. Filter outputs, and items that match none
	/// of the tests, leave category as it was, which on a new instance is the enum's default value.
	/// </summary>
	void AddOutput(ItemType itemType, int count) {
		outputs.AddItem(itemType, count);

		// Conveyors are tested together with agents, so they also become Agent recipes, fill
		// agentOutput and may pay a population cost.
		if (Item.IsConveyor(itemType) || Item.IsItemAgent(itemType)) {
			category = RecipeCategory.Agent;
			agentOutput = itemType;

			// Add population cost when creating generic agents
			AgentDefinition agentDef = Data.Instance.GetAgentDef(itemType);
			// A populationValue of 0 or below adds no input. For example, a populationValue of 2
			// adds UtilityPopulationSize x2 next to the crafted materials.
			if (agentDef.populationValue > 0) {
				AddInput(ItemType.UtilityPopulationSize, agentDef.populationValue);
			}
		}
		else if (Item.IsResearch(itemType)) {
			category = RecipeCategory.Research;
		}
		else if (Item.IsFilter(itemType)) {
			// Do nothing
		}
		else if (Item.IsUpgrade(itemType)) {
			category = RecipeCategory.Upgrade;
		}
		else if (Item.IsUtility(itemType)) {
			category = RecipeCategory.Utility;
		}
		else if (itemType == ItemType.Gold) {
			category = RecipeCategory.Gold;
		}
	}

	/// <summary>
	/// True for Agent and Upgrade categories, which depend on the outputs AddOutput has seen; the
	/// check is the same as isManuallyTriggered.
	/// </summary>
	public bool isOneOff {
		get {
			return category == RecipeCategory.Agent || category == RecipeCategory.Upgrade;
		}
	}

	public bool isManuallyTriggered {
		get {
			// Buildings can trigger the Upgrade and Agent recipes to run.
			return category == RecipeCategory.Agent || category == RecipeCategory.Upgrade;
		}
	}

	/// <summary>
	/// Returns Data's own list, not a copy, so a caller that changes it changes the shared list.
	/// </summary>
	public static List<RecipeType> RecipeTypes() {
		return Data.Instance.recipeTypes;
	}

	/// <summary>
	/// Fills the item lists through AddInput and AddOutput, adds requirements, and may clear
	/// enabled, all driven by the type and by static GameManager flags read at call time. A type
	/// with no case gets no inputs or outputs but still has the default time of 5. Callers must run
	/// FinalizeMetadata afterwards, as the constructor and ReloadRecipe do.
	/// </summary>
	public void LoadRecipe(RecipeType type) {
		this.type = type;
		craftingTime = 5;

		switch (type) {
			case RecipeType.SawPlank: {
				// The optional gold surcharge is added before the materials; the same pattern
				// repeats in the other crafting cases that check addGoldCostToCrafting.
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 1);
				}
				LoadBasic(ItemType.Wood, 2, ItemType.Plank);
				craftingTime = 3;
				break;
			}
			case RecipeType.MakePaper: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 1);
				}
				AddInput(ItemType.Wood, 2);
				AddInput(ItemType.Water, 1);
				AddOutput(ItemType.Paper);

				// The requirement is only recorded here; whether a School exists is checked by
				// code that reads requirements.
				requirements.Add(new RequiredMinBuildingCount(BuildingType.School));
				craftingTime = 5;
				break;
			}
			// With addGoldCostToCrafting on, the inputs are Gold x5, Paper x4 and Leather x1 for
			// one Book; with it off only Paper and Leather remain.
			case RecipeType.MakeBook: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 5);
				}
				AddInput(ItemType.Paper, 4);
				AddInput(ItemType.Leather, 1);
				AddOutput(ItemType.Book);
				craftingTime = 5;
				break;
			}
			case RecipeType.MakeEnchantedBook: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedEarth, 1);
				AddOutput(ItemType.EnchantedBook);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
				craftingTime = 5;
				break;
			}
			case RecipeType.MakeOmniStone: {
				AddInput(ItemType.PurifiedFire, 1);
				AddInput(ItemType.PurifiedWater, 1);
				AddInput(ItemType.PurifiedEarth, 1);
				AddInput(ItemType.PurifiedAir, 1);
				AddOutput(ItemType.Omnistone);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPurification));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeAirPurification));

				craftingTime = 4;
				break;
			}
			case RecipeType.MakeCloth: {
				AddInput(ItemType.Wool, 1);
				AddOutput(ItemType.Cloth);
				craftingTime = 4;
				break;
			}
			case RecipeType.MakeOutfit: {
				AddInput(ItemType.Cloth, 1);
				AddInput(ItemType.Leather, 1);
				AddInput(ItemType.IronPlate, 1);
				AddOutput(ItemType.Outfit);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeMetalwork));
				craftingTime = 4;
				break;
			}
			case RecipeType.MakePoultice: {
				AddInput(ItemType.Herb, 2);
				AddInput(ItemType.Cloth, 1);
				AddOutput(ItemType.Poultice);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMedicine));
				craftingTime = 4;
				break;
			}
			case RecipeType.MakeRemedy: {
				AddInput(ItemType.Herb, 2);
				AddInput(ItemType.Water, 1);
				AddInput(ItemType.FilterFuel, 1);
				AddOutput(ItemType.Remedy);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeMedicine));
				requirements.Add(new RequiredMinBuildingCount(BuildingType.Bakery));
				craftingTime = 6;
				break;
			}
			case RecipeType.MakePotion: {
				AddInput(ItemType.Remedy, 2);
				AddInput(ItemType.Mana, 1);
				AddInput(ItemType.FilterFuel, 1);
				AddOutput(ItemType.HealthPotion);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeMana));
				craftingTime = 6;
				break;
			}
			case RecipeType.MakeElixer: {
				AddInput(ItemType.HealthPotion, 1);
				AddInput(ItemType.PurifiedWater, 1);
				AddOutput(ItemType.Elixer);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPurification));
				craftingTime = 10;
				break;
			}
			case RecipeType.MakeWard: {
				AddInput(ItemType.IronPlate, 1);
				AddInput(ItemType.PurifiedFire, 1);
				AddOutput(ItemType.Ward);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				craftingTime = 10;
				break;
			}
			case RecipeType.MakeWoodWheel: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 5);
				}
				AddInput(ItemType.Plank, 2);
				AddOutput(ItemType.WoodWheel);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchWood: {
				AddInput(ItemType.Wood, 2);
				AddInput(ItemType.Paper, 1);
				// researchCostsGold adds a gold fee to research cases; it is separate from
				// addGoldCostToCrafting, which only the crafting cases check.
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 5);
				}
				AddOutput(ItemType.KnowledgeWoodwork);

				requirements.Add(new RequiredMinBuildingCount(BuildingType.School));
				craftingTime = 5;

				// disableEarlyResearch turns this recipe off while still loading its full inputs
				// and requirements, so the data stays consistent if it is turned back on.
				if (GameManager.disableEarlyResearch) {
					enabled = false;
				}
				break;
			}
			case RecipeType.ResearchFarming: {
				AddInput(ItemType.Grain, 1);
				// With the knowledge filter on, the filter input is added directly instead of
				// Paper, so the conversion step after the switch finds no Paper to replace here.
				if (GameManager.useKnowledgeFilter) {
					AddInput(ItemType.FilterSchoolKnowledge, 1);
				} else {
					AddInput(ItemType.Paper, 1);
				}
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 10);
				}
				AddOutput(ItemType.KnowledgeFarming);
				craftingTime = 5;

				// Disabled when the game already starts with farming, where a research to unlock
				// it would not be needed.
				if (GameManager.startWithFarming) {
					enabled = false;
				}
				break;
			}
			case RecipeType.ResearchForestry: {
				AddInput(ItemType.Wood, 1);
				if (GameManager.useKnowledgeFilter) {
					AddInput(ItemType.FilterSchoolKnowledge, 1);
				} else {
					AddInput(ItemType.Paper, 1);
				}
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 20);
				}
				AddOutput(ItemType.KnowledgeForestry);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchPasture: {
				AddInput(ItemType.Flour, 2);
				AddInput(ItemType.Paper, 1);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 20);
				}
				AddOutput(ItemType.KnowledgePasture);

				// The prerequisite follows the same startWithFarming split as ResearchBakery:
				// grain processing research when farming is given, the farming research otherwise.
				if (GameManager.startWithFarming) {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeGrainProcessing));
				} else {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeFarming));
				}
				if (GameManager.disableEarlyResearch) {
					enabled = false;
				}
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchMarket: {
				AddInput(ItemType.Gold, 1);
				AddInput(ItemType.Paper, 1);
				AddOutput(ItemType.KnowledgeMarket);

				// Always disabled, whatever the game settings.
				enabled = false;
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchStone: {
				AddInput(ItemType.Stone, 2);
				AddInput(ItemType.Paper, 1);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 5);
				}
				AddOutput(ItemType.KnowledgeStonework);

				requirements.Add(new RequiredMinBuildingCount(BuildingType.School));
				craftingTime = 5;
				if (GameManager.disableEarlyResearch) {
					enabled = false;
				}
				break;
			}
			case RecipeType.ResearchConvertGrain: {
				AddInput(ItemType.Grain, 1);
				// The Convert cases turn one item into KnowledgeCommon; only the output count
				// differs, e.g. one Bread yields 12 and one Book yields 10.
				AddOutput(ItemType.KnowledgeCommon, 1);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchConvertPaper: {
				AddInput(ItemType.Paper, 1);
				AddOutput(ItemType.KnowledgeCommon, 1);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchConvertBread: {
				AddInput(ItemType.Bread, 1);
				AddOutput(ItemType.KnowledgeCommon, 12);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchConvertBooks: {
				AddInput(ItemType.Book, 1);
				AddOutput(ItemType.KnowledgeCommon, 10);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchMetal: {
				AddInput(ItemType.IronOre, 2);
				if (GameManager.useKnowledgeFilter) {
					AddInput(ItemType.FilterSchoolKnowledge, 2);
				} else {
					AddInput(ItemType.Paper, 1);
				}

				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 20);
				}
				AddOutput(ItemType.KnowledgeMetalwork);

				// The Stonework prerequisite is added only when early research is enabled, since
				// with disableEarlyResearch the stonework research recipe is itself disabled.
				if (!GameManager.disableEarlyResearch) {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeStonework));
				}
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchMana: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.Mana, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeMana);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeMachinery));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchElementalism: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedMana, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeElementalism);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeMana));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchFirePurification: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedMana, 1);
				AddInput(ItemType.FireShard, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeFirePurification);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeElementalism));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchWaterPurification: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedMana, 1);
				AddInput(ItemType.WaterShard, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeWaterPurification);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeElementalism));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchEarthPurification: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedMana, 1);
				AddInput(ItemType.EarthShard, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeEarthPurification);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeElementalism));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchAirPurification: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedMana, 1);
				AddInput(ItemType.AirShard, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeAirPurification);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeElementalism));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchFireMastery: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedFire, 1);
				AddOutput(ItemType.KnowledgeFireMastery);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				craftingTime = 5;
				// Loaded fully but always disabled; the same holds for the other mastery, spell
				// and terrain research cases below.
				enabled = false;
				break;
			}
			case RecipeType.ResearchSpellDestroy: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedFire, 1);
				AddOutput(ItemType.KnowledgeSpellDestroy);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				craftingTime = 5;
				enabled = false;
				break;
			}
			case RecipeType.ResearchSpellGrowTree: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedEarth, 1);
				AddOutput(ItemType.KnowledgeSpellGrowTree);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
				craftingTime = 5;
				enabled = false;
				break;
			}
			case RecipeType.ResearchWaterMastery: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedWater, 1);
				AddOutput(ItemType.KnowledgeWaterMastery);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPurification));
				craftingTime = 5;
				enabled = false;
				break;
			}
			case RecipeType.ResearchEarthMastery: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedEarth, 1);
				AddOutput(ItemType.KnowledgeEarthMastery);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
				craftingTime = 5;
				enabled = false;
				break;
			}
			case RecipeType.ResearchAirMastery: {
				AddInput(ItemType.Book, 1);
				AddInput(ItemType.PurifiedAir, 1);
				AddOutput(ItemType.KnowledgeAirMastery);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeAirPurification));
				craftingTime = 5;
				enabled = false;
				break;
			}
			case RecipeType.ResearchElementalismAdvanced: {
				AddInput(ItemType.Book, 4);
				AddInput(ItemType.Omnistone, 1);
				AddOutput(ItemType.KnowledgeElementalismAdvanced);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPurification));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeAirPurification));

				craftingTime = 5;
				break;
			}
			case RecipeType.MakeConveyorBeltCloth: {
				AddInput(ItemType.Cloth, 1);
				AddInput(ItemType.WoodWheel, 2);
				AddInput(ItemType.StoneSlab, 1);
				AddOutput(ItemType.ConveyorBeltCloth, 1);

				craftingTime = 4;
				requirements.Add(new RequiredResearch(ItemType.KnowledgeLogicBasic));
				break;
			}
			case RecipeType.MakeConveyorBelt: {
				AddInput(ItemType.ConveyorBeltCloth, 2);
				AddInput(ItemType.IronPlate, 4);
				AddInput(ItemType.Gear, 2);
				AddOutput(ItemType.ConveyorBelt);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeMachinery));
				craftingTime = 4;
				break;
			}
			case RecipeType.MakeConveyorBeltMagic: {
				AddInput(ItemType.ConveyorBelt, 1);
				AddInput(ItemType.PurifiedAir, 1);
				AddOutput(ItemType.ConveyorBeltMagic, 1);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeAirPurification));
				craftingTime = 4;
				break;
			}
			case RecipeType.MakeRailTile: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 4);
				}
				AddInput(ItemType.IronPlate, 2);
				AddInput(ItemType.Plank, 2);
				AddInput(ItemType.StoneSlab, 2);
				AddOutput(ItemType.RailTile, 1);

				craftingTime = 5;
				break;
			}
			case RecipeType.MakeSteamPipe: {
				AddInput(ItemType.FilterFuel, 2);
				AddInput(ItemType.IronPlate, 2);
				AddOutput(ItemType.SteamPipe, 1);
				craftingTime = 5;
				requirements.Add(new RequiredResearch(ItemType.KnowledgeSteamPower));
				break;
			}
			case RecipeType.MakeManaPipe: {
				AddInput(ItemType.SteamPipe, 1);
				AddInput(ItemType.PurifiedMana, 1);
				AddOutput(ItemType.ManaPipe, 1);
				craftingTime = 5;
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMagicTransmission));
				break;
			}
			// Upgrade cases have no inputs and keep the default time of 5; their cost is not set
			// in this class.
			case RecipeType.UpgradeMarket: {
				AddOutput(ItemType.MarketUpgrade);
				break;
			}
			case RecipeType.UpgradeHouse: {
				AddOutput(ItemType.HouseUpgrade);
				break;
			}
			case RecipeType.UpgradePasture: {
				AddOutput(ItemType.PastureUpgrade);
				break;
			}
			case RecipeType.UpgradeMine: {
				AddOutput(ItemType.MineUpgrade);
				break;
			}
			case RecipeType.UpgradeBase: {
				AddOutput(ItemType.BaseUpgrade);
				break;
			}
			case RecipeType.ResearchWaterPower: {
				AddInput(ItemType.Water, 2);
				AddInput(ItemType.Book, 1);
				AddOutput(ItemType.KnowledgeWaterPower);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeWoodwork));
				craftingTime = 5;
				// Assigned rather than cleared, so this case can leave enabled true or false
				// depending on allowWaterPower.
				enabled = GameManager.allowWaterPower;
				break;
			}
			case RecipeType.ResearchRailway: {
				AddInput(ItemType.IronPlate, 1);
				AddInput(ItemType.FilterSchoolKnowledge, 6);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 20);
				}
				AddOutput(ItemType.KnowledgeRailway);

				requirements.Add(new RequiredMinBaseLevel(1));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMetalwork));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchGrainProcessing: {
				AddInput(ItemType.Grain, 2);
				AddInput(ItemType.FilterSchoolKnowledge, 1);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 5);
				}
				AddOutput(ItemType.KnowledgeGrainProcessing);

				craftingTime = 5;
				if (GameManager.disableEarlyResearch) {
					enabled = false;
				}
				break;
			}
			case RecipeType.ResearchMedicine: {
				// Maps whose mapCreateVersion is at least 0.023 also pay one Herb; maps with a
				// lower value keep the recipe without it.
				if (GameManager.Instance.mapCreateVersion >= 0.023f) {
					AddInput(ItemType.Herb, 1);
				}
				AddInput(ItemType.FilterSchoolKnowledge, 4);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 30);
				}
				AddOutput(ItemType.KnowledgeMedicine);
				craftingTime = 5;

				if (GameManager.startWithFarming) {
					requirements.Add(new RequiredMinBuildingCount(BuildingType.Farm));
				} else {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeFarming));
				}
				break;
			}
			case RecipeType.ResearchBakery: {
				AddInput(ItemType.Flour, 2);
				AddInput(ItemType.Book, 1);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 15);
				}
				AddOutput(ItemType.KnowledgeBakery);
				if (GameManager.startWithFarming) {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeGrainProcessing));
				} else {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeFarming));
				}
				if (GameManager.disableEarlyResearch) {
					enabled = false;
				}
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchLogicBasic: {
				AddInput(ItemType.FilterSchoolKnowledge, 5);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 20);
				}
				AddOutput(ItemType.KnowledgeLogicBasic);
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchLogicIntermediate: {
				AddInput(ItemType.FilterSchoolKnowledge, 10);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 30);
				}
				AddOutput(ItemType.KnowledgeLogicIntermediate);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeLogicBasic));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchLogic: {
				AddInput(ItemType.FilterSchoolKnowledge, 20);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 50);
				}
				AddOutput(ItemType.KnowledgeLogic);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeLogicIntermediate));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchSteamPower: {
				AddInput(ItemType.IronPlate, 1);
				AddInput(ItemType.FilterSchoolKnowledge, 8);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 20);
				}
				AddOutput(ItemType.KnowledgeSteamPower);

				requirements.Add(new RequiredMinBaseLevel(1));
				// The prerequisite switches with allowWaterPower, so the steam research never
				// depends on a water power research that is turned off.
				if (GameManager.allowWaterPower) {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPower));
				} else {
					requirements.Add(new RequiredResearch(ItemType.KnowledgeLogicBasic));
				}
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchMachinery: {
				AddInput(ItemType.IronPlate, 1);
				AddInput(ItemType.FilterSchoolKnowledge, 6);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 30);
				}
				AddOutput(ItemType.KnowledgeMachinery);

				requirements.Add(new RequiredMinBaseLevel(1));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMetalwork));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchMagicTransmission: {
				AddInput(ItemType.PurifiedMana, 2);
				AddInput(ItemType.Book, 1);
				if (GameManager.researchCostsGold) {
					AddInput(ItemType.Gold, 30);
				}
				AddOutput(ItemType.KnowledgeMagicTransmission);

				requirements.Add(new RequiredMinBaseLevel(2));
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMana));
				craftingTime = 5;
				break;
			}
			case RecipeType.ResearchTerrain: {
				AddInput(ItemType.PurifiedEarth, 2);
				AddInput(ItemType.Book, 1);
				AddOutput(ItemType.KnowledgeTerrain);

				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				craftingTime = 5;
				enabled = false;
				break;
			}
			case RecipeType.CreateHarvester: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 100);
				}
				AddInput(ItemType.Gear, 40);
				AddInput(ItemType.IronPlate, 40);
				AddInput(ItemType.IronWheel, 10);
				AddOutput(ItemType.Harvester, 1);
				// Agent-creating recipes use a 1-second time; the real cost is the large material
				// bill plus any population cost added by AddOutput.
				craftingTime = 1f;
				break;
			}
			case RecipeType.CreateRailCart: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 40);
				}
				AddInput(ItemType.IronWheel, 4);
				AddInput(ItemType.IronPlate, 10);
				AddOutput(ItemType.RailCart, 1);
				craftingTime = 1f;
				break;
			}
			case RecipeType.DrawWater: {
				AddOutput(ItemType.Water, 1);
				craftingTime = 2;
				break;
			}
			case RecipeType.SmeltIronWheel: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 10);
				}
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.IronPlate, 2);
				AddOutput(ItemType.IronWheel);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeRailway));
				craftingTime = 10;
				break;
			}
			case RecipeType.SmeltIronPlate: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 4);
				}
				AddInput(ItemType.FilterFuel, 2);
				AddInput(ItemType.IronOre, 2);
				AddOutput(ItemType.IronPlate);
				craftingTime = 4;
				break;
			}
			case RecipeType.SmeltPurifiedMana: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 4);
				}
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.Mana, 4);
				AddOutput(ItemType.PurifiedMana);
				craftingTime = 10;
				break;
			}
			case RecipeType.SmeltPurifiedFire: {
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.FireShard, 4);
				AddInput(ItemType.PurifiedMana, 1);
				AddOutput(ItemType.PurifiedFire);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeFirePurification));
				craftingTime = 10;
				break;
			}
			case RecipeType.SmeltPurifiedWater: {
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.WaterShard, 4);
				AddInput(ItemType.PurifiedMana, 1);
				AddOutput(ItemType.PurifiedWater);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeWaterPurification));
				craftingTime = 10;
				break;
			}
			case RecipeType.SmeltPurifiedEarth: {
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.EarthShard, 4);
				AddInput(ItemType.PurifiedMana, 1);
				AddOutput(ItemType.PurifiedEarth);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeEarthPurification));
				craftingTime = 10;
				break;
			}
			case RecipeType.SmeltPurifiedAir: {
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.AirShard, 4);
				AddInput(ItemType.PurifiedMana, 1);
				AddOutput(ItemType.PurifiedAir);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeAirPurification));
				craftingTime = 10;
				break;
			}
			case RecipeType.RechargeElement: {
				AddInput(ItemType.Gold, 2);
				AddInput(ItemType.FilterDepletedElement, 1);
				AddOutput(ItemType.FilterChargedElement, 1);
				craftingTime = 8;
				break;
			}
			case RecipeType.VoidItem: {
				AddInput(ItemType.FilterAnything, 1);
				AddOutput(ItemType.UtilityDisappearedItem, 1);
				craftingTime = 0.25f;
				break;
			}
			case RecipeType.Incinerate: {
				AddInput(ItemType.FilterAnything, 1);
				AddInput(ItemType.FilterFuel, 2);
				AddOutput(ItemType.UtilityDisappearedItem, 1);
				craftingTime = 2;
				break;
			}
			case RecipeType.Teleport: {
				AddInput(ItemType.Omnistone, 500);
				AddOutput(ItemType.UtilityTeleport, 1);
				craftingTime = 20;
				break;
			}
			// Has inputs but no outputs, so category keeps its default, agentOutput stays unset
			// and GenericLabel returns "None".
			case RecipeType.GenerateSteamPower: {
				AddInput(ItemType.FilterFuel, 2);
				AddInput(ItemType.Water, 4);
				craftingTime = 8;
				break;
			}
			case RecipeType.SmeltGear: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 2);
				}
				AddInput(ItemType.FilterFuel, 4);
				AddInput(ItemType.IronPlate, 2);
				AddOutput(ItemType.Gear);
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMachinery));
				craftingTime = 10;
				break;
			}
			case RecipeType.GrindFlour: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 1);
				}
				LoadBasic(ItemType.Grain, 3, ItemType.Flour);
				craftingTime = 4;
				break;
			}
			case RecipeType.ExtractMana: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 3);
				}
				AddInput(ItemType.FilterChargedElement, 1);
				AddOutput(ItemType.UtilityManaPipeItem, 1);
				craftingTime = 0.25f;
				break;
			}
			case RecipeType.DiffuseManaPipeItem: {
				AddInput(ItemType.ManaPipeItem, 1);
				AddOutput(ItemType.FilterPurifiedElement, 1);
				craftingTime = 0.25f;
				break;
			}
			case RecipeType.Package: {
				// Package and Unpackage use the same Item.packageCapacity, so packing then
				// unpacking returns the same number of packable items.
				AddInput(ItemType.FilterPackable, Item.packageCapacity);
				AddOutput(ItemType.FilterPackage, 1);
				craftingTime = 2;
				overrideLocalizationKey = "Package";
				break;
			}
			case RecipeType.Unpackage: {
				AddInput(ItemType.FilterPackage, 1);
				AddOutput(ItemType.FilterPackable, Item.packageCapacity);
				craftingTime = 2;
				overrideLocalizationKey = "Unpackage";
				break;
			}
			case RecipeType.GrindAnimalFeed: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 1);
				}
				LoadBasic(ItemType.Grain, 2, ItemType.AnimalFeed);
				requirements.Add(new RequiredMinBuildingCount(BuildingType.Pasture));
				craftingTime = 2;
				break;
			}
			case RecipeType.BakeBread: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 3);
				}
				AddInput(ItemType.FilterFuel, 1);
				AddInput(ItemType.Flour, 2);
				AddOutput(ItemType.Bread);
				craftingTime = 4;
				break;
			}
			// No craftingTime is set, so the default of 5 from the top of LoadRecipe applies; one
			// crushable item yields two crush results.
			case RecipeType.ExtractGemShards: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 2);
				}
				AddInput(ItemType.FilterCrushable, 1);
				AddOutput(ItemType.FilterCrushResult, 2);
				break;
			}
			case RecipeType.CutStone: {
				AddInput(ItemType.Stone, 4);
				AddOutput(ItemType.StoneSlab, 1);
				craftingTime = 4;
				break;
			}
			case RecipeType.GrowGrain: {
				AddInput(ItemType.Water, 1);
				AddInput(ItemType.Gold, 1);
				AddOutput(ItemType.Grain, 1);
				craftingTime = 4;
				break;
			}
			case RecipeType.GrowGrainAdvanced: {
				AddInput(ItemType.Water, 1);
				AddInput(ItemType.Gold, 1);
				AddOutput(ItemType.Grain, 1);
				craftingTime = 3;
				enabled = false;
				break;
			}
			case RecipeType.GrowHerbs: {
				AddInput(ItemType.Water, 1);
				AddInput(ItemType.Gold, 2);
				AddOutput(ItemType.Herb, 1);
				craftingTime = 6;
				requirements.Add(new RequiredResearch(ItemType.KnowledgeMedicine));
				break;
			}
			case RecipeType.ProduceWood: {
				AddInput(ItemType.Gold, 1);
				AddOutput(ItemType.Wood);
				craftingTime = 10;
				break;
			}
			case RecipeType.ProduceMineOutput: {
				AddInput(ItemType.Gold, 2);
				AddOutput(ItemType.FilterMineOutput);
				craftingTime = 4;
				break;
			}
			case RecipeType.GrowTreeSeeds: {
				AddInput(ItemType.Water, 2);
				AddOutput(ItemType.TreeSeeds);
				craftingTime = 8;
				enabled = false;
				break;
			}
			case RecipeType.GrowManaSeeds: {
				AddInput(ItemType.Mana, 1);
				AddInput(ItemType.Water, 2);
				AddOutput(ItemType.ManaSeeds);
				craftingTime = 8;
				enabled = false;
				break;
			}
			case RecipeType.FarmWool: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 2);
				}
				AddInput(ItemType.AnimalFeed, 2);
				AddInput(ItemType.Water, 4);
				AddOutput(ItemType.Wool, 1);
				// Second output of the same recipe; since AddOutput runs again, category ends up
				// set by whichever of Wool or Fertilizer last matches a branch.
				AddOutput(ItemType.Fertilizer);
				craftingTime = 6;
				break;
			}
			case RecipeType.FarmLeather: {
				if (GameManager.addGoldCostToCrafting) {
					AddInput(ItemType.Gold, 3);
				}
				AddInput(ItemType.AnimalFeed, 4);
				AddInput(ItemType.Water, 4);
				AddOutput(ItemType.Leather, 1);
				AddOutput(ItemType.Fertilizer);
				craftingTime = 8;
				break;
			}
			case RecipeType.SellGoods: {
				AddInput(ItemType.UtilityHouseGoods, 1);
				AddOutput(ItemType.UtilitySellToHouses, 1);
				craftingTime = 1;
				break;
			}
			case RecipeType.BuyGoods: {
				AddInput(ItemType.UtilityHouseGoods, 1);
				AddOutput(ItemType.UtilityBuyHouseGoods, 1);
				craftingTime = 8;
				break;
			}
			case RecipeType.BuyFertilizer: {
				AddInput(ItemType.FilterSellable, 8);
				AddOutput(ItemType.Fertilizer, 1);
				// Selling recipes take a filter input of any sellable items and share the static
				// sellDuration of 15.
				craftingTime = sellDuration;
				break;
			}
			case RecipeType.BuyStoneSlabs: {
				AddInput(ItemType.FilterSellable, 10);
				AddOutput(ItemType.StoneSlab, 1);
				craftingTime = sellDuration;
				break;
			}
			case RecipeType.BuyGrain: {
				AddInput(ItemType.FilterSellable, 4);
				AddOutput(ItemType.Grain, 1);
				craftingTime = sellDuration;
				break;
			}
		}

		// Learning by teaching
		if (GameManager.useKnowledgeFilter) {
			// Runs after the switch, so it sees every input the case added, and only for recipes
			// that AddOutput classified as Research. For example, ResearchWood with the filter on
			// loses its Paper x1 and gains FilterSchoolKnowledge in the amount
			// ConvertedFilterValue gives for one Paper.
			if (category == RecipeCategory.Research) {
				ReplaceWithFilter(ItemType.Paper, ItemType.FilterSchoolKnowledge);
				ReplaceWithFilter(ItemType.Book, ItemType.FilterSchoolKnowledge);
				ReplaceWithFilter(ItemType.EnchantedBook, ItemType.FilterSchoolKnowledge);
			}
		}
	}

	/// <summary>
	/// Rebuilds all four derived lists from scratch, so it can be called any number of times; it
	/// must run after every change to inputs or outputs or the queries below read stale data.
	/// </summary>
	void FinalizeMetadata() {
		cachedInput.Clear();
		cachedOutput.Clear();
		cachedInput.AddRange(inputs.ItemCountList());
		cachedOutput.AddRange(outputs.ItemCountList());
		uniqueInputs.Clear();
		foreach (ItemCount itemCount in cachedInput) {
			uniqueInputs.Add(itemCount.itemType);
		}
		uniqueOutputs.Clear();
		foreach (ItemCount itemCount in cachedOutput) {
			uniqueOutputs.Add(itemCount.itemType);
		}
	}

	/// <summary>
	/// Turns every unit of one input type into filter units at the rate from
	/// Item.ConvertedFilterValue. If the recipe has none of that type, or the rate is 0, inputs
	/// stay unchanged. Otherwise, with e.g. 2 Books and a rate of 3, the Books are removed and 6
	/// filter units are added through AddInput. It does not touch the caches; LoadRecipe's callers
	/// rebuild them afterwards.
	/// </summary>
	void ReplaceWithFilter(ItemType type, ItemType filter) {
		int count = inputs.Count(type);
		if (count == 0) {
			return;
		}
		int filterCount = Item.ConvertedFilterValue(type, filter);
		if (filterCount == 0) {
			return;
		}
		inputs.RemoveAll(type);
		AddInput(filter, filterCount * count);
	}

	/// <summary>
	/// Gives the type name, a colon, then the two ItemLists as they format themselves, e.g.
	/// "SawPlank:&lt;inputs&gt; = &lt;outputs&gt;".
	/// </summary>
	public override string ToString() {
		return type.ToString() + ":" + inputs + " = " + outputs;
	}

	/// <summary>
	/// Decided by membership in Research.ResearchRecipes(), not by category, so it can be checked
	/// without building a Recipe and may differ from category == Research.
	/// </summary>
	public static bool IsResearch(RecipeType type) {
		return Research.ResearchRecipes().Contains(type);
	}

	// ----------------------------------------------------------------------------
	// Filter Support
	// ----------------------------------------------------------------------------

	public bool HasMatchingInput(ItemType searchFilter) {
		// Scans the cached list, not inputs, and returns on the first match; an empty list returns
		// false.
		for (int i=0; i<cachedInput.Count; i++) {
			if (Item.MatchesFilter(cachedInput[i].itemType, searchFilter)) {
				return true;
			}
		}
		return false;
	}

	public bool HasMatchingOutput(ItemType searchFilter) {
		for (int i=0; i<cachedOutput.Count; i++) {
			if (Item.MatchesFilter(cachedOutput[i].itemType, searchFilter)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The argument order is reversed from HasMatchingInput: the given item goes first and each
	/// recipe input sits in the filter position. A recipe whose input is a filter such as
	/// FilterFuel or FilterAnything can thus accept a concrete item.
	/// </summary>
	public bool IsInputIngredient(ItemType specifiedItem) {
		for (int i=0; i<uniqueInputs.Count; i++) {
			if (Item.MatchesFilter(specifiedItem, uniqueInputs[i])) {
				return true;
			}
		}
		return false;
	}
	
	// ----------------------------------------------------------------------------
	// UI
	// ----------------------------------------------------------------------------

	public string GenericLabel() {
		// Only the first cached output names the recipe; for multi-output recipes such as FarmWool
		// the later outputs are ignored here.
		if (cachedOutput.Count == 0) {
			return "None";
		}
		return TextDisplay.LabelForItem(cachedOutput[0].itemType);
	}

	/// <summary>
	/// Zero, one and two outputs get fixed phrasings; the two-output form uses no comma, e.g.
	/// "Produces Wool and Fertilizer".
	/// </summary>
	public string GenericDescription() {
		if (cachedOutput.Count == 0) {
			return "No Output";
		}
		if (cachedOutput.Count == 1) {
			return "Produces " + TextDisplay.LabelForItem(cachedOutput[0].itemType);
		}
		if (cachedOutput.Count == 2) {
			return "Produces " + TextDisplay.LabelForItem(cachedOutput[0].itemType) + " and " + TextDisplay.LabelForItem(cachedOutput[1].itemType);
		}

		// For three or more outputs, every item but the last is followed by ", " and the
		// second-to-last also gets "and ". With A, B, C: A then ", ", B then ", " and "and ", then
		// C, giving "Produces A, B, and C".
		StringBuilder builder = new StringBuilder("Produces ");
		for (int i=0; i<cachedOutput.Count; i++) {
			builder.Append(TextDisplay.LabelForItem(cachedOutput[i].itemType));
			if (i < cachedOutput.Count - 1) {
				builder.Append(", ");
			}
			if (i == cachedOutput.Count - 2) {
				builder.Append("and ");
			}
		}
		return  builder.ToString();
	}
}
