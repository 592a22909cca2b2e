/*
 * A MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class CustomMesh : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
