/// <summary>
/// Saved chunk coordinate.
/// </summary>
public class CoordData {
	public int x;
	public int z;
}
