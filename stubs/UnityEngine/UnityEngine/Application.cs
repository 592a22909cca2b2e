using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Application {
		public static string dataPath { get; }
		public static string persistentDataPath { get; }
		public static int targetFrameRate { get; set; }
	}
}
