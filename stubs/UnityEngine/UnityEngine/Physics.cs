using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return default; }
	}
}
