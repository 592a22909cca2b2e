/*
 * Holds a Terrain reference; its Awake and Update are empty.
 */
using UnityEngine;

public class TerrainTester : MonoBehaviour {

    public Terrain terrain;
	
	void Awake() {
		
	}
	
	private void Update() {
		
	}

}
