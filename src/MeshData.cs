using UnityEngine;

/// <summary>
/// A mesh with its vertex array, kept so vertex heights can be changed in place.
/// </summary>
public class MeshData {

	public Mesh mesh;
	public Vector3[] vertices;

	public MeshData(Mesh mesh) {
		this.mesh = mesh;
		vertices = mesh.vertices;
	}
}
