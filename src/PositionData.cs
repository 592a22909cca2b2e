using System.Globalization;
using UnityEngine;

/// <summary>
/// The text form of positions in saves and property lists: "x,y,z". ';' and '/' are left free for
/// the lists and sub-node indices built around it.
/// </summary>
public class PositionData {
	public static string Write(GridPos pos) {
		return pos.x + "," + pos.y + "," + pos.z;
	}

	public static string Write(Vector3 v) {
		CultureInfo c = CultureInfo.InvariantCulture;
		return v.x.ToString("R", c) + "," + v.y.ToString("R", c) + "," + v.z.ToString("R", c);
	}

	// Also reads the "(x, y, z)" form of GridPos.ToString.
	public static bool ReadPosition(string positionString, out GridPos pos) {
		pos = GridPos.Zero;
		string[] parts = Split(positionString);
		int x, y, z;
		if (parts == null
			|| !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
			|| !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
			|| !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out z)) {
			return false;
		}
		pos = new GridPos(x, y, z);
		return true;
	}

	// A missing or unreadable string gives Vector3.zero.
	public static Vector3 ReadVector(string posString) {
		string[] parts = Split(posString);
		float x, y, z;
		if (parts == null
			|| !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			|| !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
			|| !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z)) {
			return Vector3.zero;
		}
		return new Vector3(x, y, z);
	}

	static string[] Split(string s) {
		if (s == null) {
			return null;
		}
		string[] parts = s.Trim('(', ')', ' ').Split(',');
		return parts.Length == 3 ? parts : null;
	}
}
