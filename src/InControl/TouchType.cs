/*
 * Touch input kinds, with Direct at zero as the default value.
 */
namespace InControl
{
	public enum TouchType
	{
		Direct,
		Indirect,
		Stylus,
		Mouse
	}
}
