/// <summary>
/// Terrain textures with Default at 0, so an unset value reads as Default.
/// </summary>
public enum TerrainTextureType : int
{
	Default = 0,
	Sand = 1,
	Mud = 2,
	Stone = 3,
	Swamp = 4,
	Lava = 5,
	Snow = 6
}
