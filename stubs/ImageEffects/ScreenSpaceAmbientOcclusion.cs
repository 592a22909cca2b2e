// Stand-in for Unity's standard-assets image effect ScreenSpaceAmbientOcclusion: nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class ScreenSpaceAmbientOcclusion : MonoBehaviour {
	}
}
