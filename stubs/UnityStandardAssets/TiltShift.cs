using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class TiltShift : MonoBehaviour {
		public float blurArea;
		public float maxBlurSize;
	}
}
