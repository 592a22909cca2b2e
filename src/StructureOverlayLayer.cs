/// <summary>
/// Overlay layers: None is 0, Mana is 1 and Steam is 2.
/// </summary>
public enum StructureOverlayLayer : int
{
	None = 0,
	Mana = 1,
	Steam = 2
}
