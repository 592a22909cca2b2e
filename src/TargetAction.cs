/// <summary>
/// Target actions numbered explicitly from None at 0 to Forestry at 7.
/// </summary>
public enum TargetAction : int
{
	None = 0,
	Inhabit = 1,
	Supply = 2,
	PickUpOutputs = 3,
	PickUpStorage = 4,
	DropOffHeldItems = 5,
	Farming = 6,
	Forestry = 7
}
