/*
 * Axis values in which None is 0 and X, Y, Z and NegX take 1, 2, 4 and 8.
 */
namespace ProGrids
{
	public enum Axis
	{
		None = 0,
		X = 1,
		Y = 2,
		Z = 4,
		NegX = 8,
		NegY = 22,
		NegZ = 50
	}
}
