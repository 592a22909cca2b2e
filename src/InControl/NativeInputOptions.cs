/*
 * Holds a ushort update rate plus two int settings, enableXInput and preventSleep.
 */
namespace InControl
{
	public struct NativeInputOptions
	{
		public ushort updateRate;

		public int enableXInput;

		public int preventSleep;
	}
}
