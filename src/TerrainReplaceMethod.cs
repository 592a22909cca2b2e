/// <summary>
/// Terrain replace methods numbered 0 to 3, with None first.
/// </summary>
public enum TerrainReplaceMethod : int
{
	None = 0,
	FlattenToCornerAverage = 1,
	ClampToBlockMax = 2,
	Replace = 3
}
