using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class SystemInfo {
		public static string graphicsDeviceName { get; }
		public static string graphicsDeviceVendor { get; }
		public static string graphicsDeviceVersion { get; }
		public static string operatingSystem { get; }
		public static int processorCount { get; }
		public static int processorFrequency { get; }
		public static int systemMemorySize { get; }
	}
}
