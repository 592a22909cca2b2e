using UnityEngine;
using Facepunch;

// Serialized block data and functionality for native terrain height blocks
public class Ground {

	/// <summary>
	/// Corner height bounds; CornerMin stays 0 unless set.
	/// </summary>
	public static int numLocalCorners = 4;

	public static float CornerMin;
	public static float CornerMax = 0.5f;
	public static float CornerMid = 0.25f;

	public Ground () {
	}

}
