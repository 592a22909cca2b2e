// Stand-in for Unity's standard-assets image effect Antialiasing: nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class Antialiasing : MonoBehaviour {
	}
}
