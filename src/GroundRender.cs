/*
 * Draws and collides one terrain column. Awake gives the MeshFilter a new mesh wrapped in
 * MeshData, AdjustCollider fits the box to the parent column, and OnDestroy destroys the mesh it
 * created.
 */
using UnityEngine;
using System;
using Facepunch;

public class GroundRender : MonoBehaviour {
	
	public MeshFilter meshFilter;
	public Mesh meshInstance;
	public MeshData meshData;
	public BoxCollider boxCollider;

	public TerrainColumn parentGround;

	public GridData debugData;

	void Awake() {
		meshFilter.sharedMesh = new Mesh();
		meshInstance = meshFilter.sharedMesh;
		meshData = new MeshData(meshInstance);
	}

	public void AdjustCollider() {
		float height = parentGround.GlobalCornerAverage();
		float baseline = parentGround.baseline;

		// The box spans from the baseline up to the average corner height; for example, baseline 0
		// and height 1 give a center of 0.5 and a size of 1.
		boxCollider.center = new Vector3(0, (height - baseline) * 0.5f + baseline, 0);
		boxCollider.size = new Vector3 (1, height - baseline, 1);
	}

	void OnDestroy() {
		if (null != meshInstance) {
			UnityEngine.Object.Destroy(meshInstance);
		}
	}
}
