using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class QualitySettings {
		public static int shadowCascades { get; set; }
		public static ShadowResolution shadowResolution { get; set; }
		public static ShadowQuality shadows { get; set; }
		public static int vSyncCount { get; set; }
	}
}
