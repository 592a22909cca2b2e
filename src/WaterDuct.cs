/// <summary>
/// A channel carrying water on a floor raised by groundOffset above its block; each side has a wall
/// of a whole number of blocks, 0 where the duct is open.
/// </summary>
public class WaterDuct {
	public float groundOffset;
	public int[] sideHeights = new int[4];

	public int LocalHeightForSide(int i) {
		return sideHeights[i];
	}
}
