/*
 * Transport kinds stored as ushort: Unknown is 0, USB is 1 and Bluetooth is 2.
 */
namespace InControl
{
	public enum NativeDeviceTransportType : ushort
	{
		Unknown,
		USB,
		Bluetooth
	}
}
