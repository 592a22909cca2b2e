/*
 * Log severities Info, Warning and Error, numbered 0, 1 and 2 in that order.
 */
namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
}
