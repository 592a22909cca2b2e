/*
 * On Awake, passes four zero corner heights and a MeshData built from this object's shared mesh to
 * MeshManager.AssignQuadHeights.
 */
using UnityEngine;

public class QuadEditor : MonoBehaviour {
	
	void Awake() {
        MeshFilter meshFilter = this.gameObject.GetComponent<MeshFilter>();
        if (null == meshFilter) {
            return;
        }
        float[] corners = new float[4];
        for (int i = 0; i < 4; i++) {
            corners[i] = 0.0f;
        }
        MeshData md = new MeshData(meshFilter.sharedMesh);
        MeshManager.AssignQuadHeights(md, corners);
    }
}
