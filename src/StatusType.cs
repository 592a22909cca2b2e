/// <summary>
/// Status kinds: None is 0, then Stamina, Hunger, Thirst and Health take 1 to 4.
/// </summary>
public enum StatusType : int
{
	None = 0,
	Stamina = 1,
	Hunger = 2,
	Thirst = 3,
	Health = 4
}
