/// <summary>
/// Tower targeting modes, where None is 0 and Closest is 1.
/// </summary>
public enum TowerTargetLogic : int
{
	None = 0,
	Closest = 1
}
