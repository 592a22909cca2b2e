/*
 * Drag axis choices, with Both as the zero default, then Horizontal and Vertical.
 */
namespace InControl
{
	public enum DragAxis
	{
		Both,
		Horizontal,
		Vertical
	}
}
