/// <summary>
/// Selection outcomes stored as int: None is 0, Valid is 1 and Invalid is 2.
/// </summary>
public enum SelectionResult : int
{
	None = 0,
	Valid = 1,
	Invalid = 2
}
