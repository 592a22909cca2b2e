using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Random {
		public static float Range(float minInclusive, float maxInclusive) { return default; }
		public static int Range(int minInclusive, int maxExclusive) { return default; }
	}
}
