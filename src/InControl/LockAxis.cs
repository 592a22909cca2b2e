/*
 * Axis lock choices, with None at zero, then Horizontal and Vertical.
 */
namespace InControl
{
	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}
