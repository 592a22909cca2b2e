// Stand-in for ProBuilder's pb_ShapeGenerator: makes a plane as a grid of quads on a new object.
using UnityEngine;

namespace ProBuilder2.Common {
	public static class pb_ShapeGenerator {
		// A width x height plane centred on the origin, facing up, cut into (widthCuts + 1) x
		// (heightCuts + 1) quads, each with its own four vertices.
		public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth) {
			int w = widthCuts + 1, h = heightCuts + 1;
			float cellW = width / w, cellH = height / h;
			Vector3[] vertices = new Vector3[w * h * 4];
			pb_Face[] faces = new pb_Face[w * h];
			for (int z = 0; z < h; z++) {
				for (int x = 0; x < w; x++) {
					int f = z * w + x, i = f * 4;
					float x0 = x * cellW - width / 2f, z0 = z * cellH - height / 2f;
					vertices[i] = new Vector3(x0, 0f, z0);
					vertices[i + 1] = new Vector3(x0 + cellW, 0f, z0);
					vertices[i + 2] = new Vector3(x0, 0f, z0 + cellH);
					vertices[i + 3] = new Vector3(x0 + cellW, 0f, z0 + cellH);
					faces[f] = new pb_Face(new[] { i, i + 1, i + 2, i + 3 });
				}
			}
			GameObject go = new GameObject();
			go.name = "Plane";
			pb_Object pb = go.AddComponent<pb_Object>();
			pb.Init(vertices, faces);
			return pb;
		}
	}
}
