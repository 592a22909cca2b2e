/// <summary>
/// Signal kinds, with None at 0 and Star at 1.
/// </summary>
public enum SignalType : int
{
	None = 0,
	Star = 1
}
