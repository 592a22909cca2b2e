/// <summary>
/// Layer results numbered from DefaultValid at 0 to Update at 5.
/// </summary>
public enum StructureLayerResult : int
{
	DefaultValid = 0,
	Block = 1,
	Ignore = 2,
	Replace = 3,
	Append = 4,
	Update = 5
}
