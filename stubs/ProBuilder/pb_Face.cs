// Stand-in for ProBuilder's pb_Face: one quad of a pb_Object, with its vertex indices, material
// and color.
using UnityEngine;

namespace ProBuilder2.Common {
	public class pb_Face {
		public int[] distinctIndices { get; private set; }
		internal Material material;
		internal Color color = Color.white;

		internal pb_Face(int[] distinctIndices) { this.distinctIndices = distinctIndices; }
	}
}
