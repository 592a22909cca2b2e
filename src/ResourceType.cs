/// <summary>
/// Int-backed resource kinds, where None is 0 and Water is 1.
/// </summary>
public enum ResourceType : int
{
	None = 0,
	Water = 1
}
