/*
 * Touch units are Percent, the zero default, or Pixels.
 */
namespace InControl
{
	public enum TouchUnitType
	{
		Percent,
		Pixels
	}
}
