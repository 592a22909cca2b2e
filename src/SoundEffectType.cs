/// <summary>
/// Sound effect identifiers stored as int, where None is 0 and the twenty-seven effects take
/// consecutive values from 1 to 27, so each one has its own fixed number.
/// </summary>
public enum SoundEffectType : int
{
	None = 0,
	ButtonPressDown = 1,
	ButtonPressUp = 2,
	CloseMenu = 3,
	CompleteTutorialStep = 4,
	OpenMenu = 5,
	ObjectHover = 6,
	RotateCursor = 7,
	ActivateSwitch = 8,
	BarrierGateDown = 9,
	BarrierGateUp = 10,
	BuildBlock = 11,
	BuildBuilding = 12,
	DestroyBlock = 13,
	DestroyBuilding = 14,
	DestroyWoodBlock = 15,
	PlaceFootPath = 16,
	PlaceRoad = 17,
	PlaceWoodStructure = 18,
	PlaceBuildingError = 19,
	RemoveWorker = 20,
	SpawnWorker = 21,
	SellGoods = 22,
	TerrainDig = 23,
	UpgradeBuilding = 24,
	Crusher = 25,
	House = 26,
	Market = 27
}
