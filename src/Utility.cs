using UnityEngine;

public class Utility {
	// A random turn about the vertical axis.
	public static Quaternion RandomRotation() {
		return Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
	}
}
