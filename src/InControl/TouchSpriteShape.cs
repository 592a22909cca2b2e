/*
 * Two sprite shapes, with Oval as the zero default.
 */
namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}
