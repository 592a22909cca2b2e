// Stand-in for Unity's standard-assets image effect TiltShift: holds its settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class TiltShift : MonoBehaviour {
		public float blurArea = 1f;
		public float maxBlurSize = 5f;
	}
}
