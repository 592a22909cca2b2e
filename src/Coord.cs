using System;

/// <summary>
/// Chunk coordinate on the x/z plane, used as a dictionary key.
/// </summary>
public struct Coord : IEquatable<Coord> {
	public int x;
	public int z;

	public Coord(int x, int z) {
		this.x = x;
		this.z = z;
	}

	public bool Equals(Coord other) {
		return x == other.x && z == other.z;
	}

	public override bool Equals(object obj) {
		return obj is Coord && Equals((Coord)obj);
	}

	public override int GetHashCode() {
		return HashCode.Combine(x, z);
	}

	public override string ToString() {
		return "(" + x + ", " + z + ")";
	}
}
