// Stand-in for ProBuilder's Axis: the direction a generated plane faces.
namespace ProBuilder2.Common {
	public enum Axis {
		Up,
	}
}
