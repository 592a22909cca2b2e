/*
 * fsMemberSerialization offers OptIn (0), OptOut (1) and Default, which is set explicitly to 2.
 */
namespace FullSerializer
{
	public enum fsMemberSerialization
	{
		OptIn,
		OptOut,
		Default = 2
	}
}
