/// <summary>
/// Terrain cost modifiers, where None is 0 and Hill is 1.
/// </summary>
public enum TerrainCostModifier : int
{
	None = 0,
	Hill = 1
}
