using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the small meshes laid on a block: quads bent to four corner heights, and path meshes with
/// arms toward their outlets. Corners are indexed like the diagonal directions (0 NE, 1 SE, 2 SW,
/// 3 NW) over a cell from -0.5 to 0.5.
/// </summary>
public class MeshManager : MonoBehaviour {

	public static MeshManager Instance;

	Dictionary<string, Mesh> pathMeshes;

	void Awake() {
		Instance = this;
		pathMeshes = new Dictionary<string, Mesh>();
	}

	/// <summary>
	/// Sets every vertex to the height between the corners under it. An empty mesh first becomes a
	/// flat unit quad.
	/// </summary>
	public static void AssignQuadHeights(MeshData meshData, float[] heights) {
		if (meshData.vertices.Length == 0) {
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			List<Vector2> uvs = new List<Vector2>();
			AddQuad(vertices, triangles, uvs, -0.5f, -0.5f, 1f);
			meshData.mesh.SetVertices(vertices);
			meshData.mesh.SetTriangles(triangles, 0);
			meshData.mesh.SetUVs(0, uvs);
			meshData.vertices = vertices.ToArray();
		}
		for (int i = 0; i < meshData.vertices.Length; i++) {
			meshData.vertices[i].y = HeightAt(heights, meshData.vertices[i].x, meshData.vertices[i].z);
		}
		meshData.mesh.vertices = meshData.vertices;
		meshData.mesh.RecalculateNormals();
		meshData.mesh.RecalculateBounds();
	}

	/// <summary>
	/// A path mesh on a 3×3 grid: the centre square, plus the edge square toward each direction
	/// whose bit is set in outletFlags (bit 0 N, 1 E, 2 S, 3 W). Meshes are shared between paths of
	/// the same shape.
	/// </summary>
	public Mesh MeshWithDirections(int outletFlags, float[] cornerHeights) {
		string key = outletFlags + ":" + string.Join(",", cornerHeights);
		Mesh mesh;
		if (pathMeshes.TryGetValue(key, out mesh)) {
			return mesh;
		}
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		List<Vector2> uvs = new List<Vector2>();
		float third = 1f / 3f;
		AddQuad(vertices, triangles, uvs, -0.5f + third, -0.5f + third, third);
		for (int dir = 0; dir < GridData.cardinalMax; dir++) {
			if (GridData.BitwiseContainsDir(outletFlags, dir)) {
				GridPos o = GridPos.OffsetForBlockDir(dir);
				AddQuad(vertices, triangles, uvs, -0.5f + (1 + o.x) * third, -0.5f + (1 + o.z) * third, third);
			}
		}
		mesh = new Mesh();
		mesh.name = "Path " + key;
		mesh.SetVertices(vertices);
		mesh.SetTriangles(triangles, 0);
		mesh.SetUVs(0, uvs);
		AssignQuadHeights(new MeshData(mesh), cornerHeights);
		pathMeshes[key] = mesh;
		return mesh;
	}

	// A flat square from (x, z) with sides of the given size, its vertices in corner order and
	// facing up.
	static void AddQuad(List<Vector3> vertices, List<int> triangles, List<Vector2> uvs, float x, float z, float size) {
		int i = vertices.Count;
		vertices.Add(new Vector3(x + size, 0f, z + size));
		vertices.Add(new Vector3(x + size, 0f, z));
		vertices.Add(new Vector3(x, 0f, z));
		vertices.Add(new Vector3(x, 0f, z + size));
		foreach (Vector3 v in vertices.GetRange(i, 4)) {
			uvs.Add(new Vector2(v.x + 0.5f, v.z + 0.5f));
		}
		triangles.AddRange(new int[] { i, i + 1, i + 2, i, i + 2, i + 3 });
	}

	// Bilinear between the corners, as NavData.HeightForLocalCoordinate.
	static float HeightAt(float[] heights, float x, float z) {
		float percentX = Mathf.InverseLerp(-0.5f, 0.5f, x);
		float percentZ = Mathf.InverseLerp(-0.5f, 0.5f, z);
		float north = Mathf.Lerp(heights[3], heights[0], percentX);
		float south = Mathf.Lerp(heights[2], heights[1], percentX);
		return Mathf.Lerp(south, north, percentZ);
	}
}
