/// <summary>
/// Slot filter modes numbered 0 to 4, with None at zero.
/// </summary>
public enum SlotFilter : int
{
	None = 0,
	ExcludeOutput = 1,
	ExcludeInput = 2,
	OutputOnly = 3,
	InputOnly = 4
}
