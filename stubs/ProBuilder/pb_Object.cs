// Stand-in for ProBuilder's pb_Object: an editable mesh held as vertices and faces; building the
// Unity mesh (ToMesh, Refresh, RefreshColors) draws nothing.
using UnityEngine;

namespace ProBuilder2.Common {
	public class pb_Object : MonoBehaviour {
		public Vector3[] vertices { get; private set; }
		public pb_Face[] faces { get; private set; }

		internal void Init(Vector3[] vertices, pb_Face[] faces) {
			this.vertices = vertices;
			this.faces = faces;
		}

		public void SetFaceMaterial(pb_Face[] quad, Material mat) {
			foreach (pb_Face face in quad) {
				face.material = mat;
			}
		}

		public void SetFaceColor(pb_Face face, Color color) { face.color = color; }

		public void ToMesh() { }
		public void Refresh() { }
		public void RefreshColors() { }
	}
}
