/// <summary>
/// Tutorial steps stored as int and numbered 1 to 25 in sequence up to FinalState, while None is 0
/// and Completed is -1, which places it below every step.
/// </summary>
public enum TutorialState : int
{
	Completed = -1,
	None = 0,
	BuildBase = 1,
	GatherWood = 2,
	BuildHouse = 3,
	CreateWorker = 4,
	SupplyHouse = 5,
	BuildPath = 6,
	BuildLumberMill = 7,
	BringWoodToLumberMill = 8,
	CollectPlanks = 9,
	UpgradeBase = 10,
	UpgradeHouse = 11,
	SupplyUpgradedHouse = 12,
	BuildGrainMill = 13,
	SellFlour = 14,
	BuildSchool = 15,
	CraftPaper = 16,
	CompleteResearch = 17,
	BuildMarket = 18,
	SupplyMarket = 19,
	BuildWorkshop = 20,
	BuildBarn = 21,
	BuildWagon = 22,
	BuildChute = 23,
	SupplyChute = 24,
	FinalState = 25
}
