/// <summary>
/// Terrain function kinds run from None at 0 to Scale at 6.
/// </summary>
public enum TerrainFunctionType : int
{
	None = 0,
	Stack = 1,
	Comparator = 2,
	Constant = 3,
	EaseSquare = 4,
	Noise = 5,
	Scale = 6
}
