using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Screen {
		public static void SetResolution(int width, int height, bool fullscreen) { }
		public static Resolution currentResolution { get; }
		public static int height { get; }
		public static Resolution[] resolutions { get; }
		public static int width { get; }
	}
}
