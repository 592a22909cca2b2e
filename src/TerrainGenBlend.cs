/// <summary>
/// Blend modes None, Add, Multiply, Min and Max take the values 0 to 4.
/// </summary>
public enum TerrainGenBlend : int
{
	None = 0,
	Add = 1,
	Multiply = 2,
	Min = 3,
	Max = 4
}
