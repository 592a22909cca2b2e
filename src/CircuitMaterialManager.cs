/*
 * Holds the star icon materials and sprites set in the editor, exposing the most recently awakened
 * component through a static Instance.
 */
using UnityEngine;

public class CircuitMaterialManager : MonoBehaviour {

	public Material starSource;
	public Material starTarget;

	public Sprite filledStarSprite;
	public Sprite emptyStarSprite;

	private static CircuitMaterialManager instance;

	public static CircuitMaterialManager Instance {
		get {
			return instance;
		}
	}

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
}
