/// <summary>
/// Structure categories: None is 0, Path is 1 and Overlay is 2.
/// </summary>
public enum StructureCategory : int
{
	None = 0,
	Path = 1,
	Overlay = 2
}
