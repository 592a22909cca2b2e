/*
 * Pairs a log text string with its LogMessageType severity.
 */
namespace InControl
{
	public struct LogMessage
	{
		public string text;

		public LogMessageType type;
	}
}
