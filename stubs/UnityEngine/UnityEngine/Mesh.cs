using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
		public void MarkDynamic() { }
		public void RecalculateNormals() { }
		public void SetTriangles(List<int> triangles, int submesh) { }
		public void SetUVs(int channel, List<Vector2> uvs) { }
		public void SetVertices(List<Vector3> inVertices) { }
		public Vector3[] normals { get; set; }
		public int[] triangles { get; set; }
		public Vector2[] uv { get; set; }
		public Vector3[] vertices { get; set; }
	}
}
