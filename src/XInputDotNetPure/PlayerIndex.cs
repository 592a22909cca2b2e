/*
 * The player indices One to Four take the values 0 to 3.
 */
namespace XInputDotNetPure
{
	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four
	}
}
