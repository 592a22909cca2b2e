using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class Antialiasing : MonoBehaviour {
	}
}
