// Stand-in for Unity's engine: Application, Screen (a fixed 1280x720), QualitySettings and SystemInfo.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public static class Application {
		// The data folder: $GAME_DATA_DIR, else a folder under the user's home.
		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// dataPath is the same folder as persistentDataPath here, unlike Unity, where it is the
		/// game's own data folder and not the writable per-user one.
		/// </summary>
		public static string dataPath { get { return persistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;

		// Set by Quit; the Player stops after the current frame.
		internal static bool quitRequested;

		public static void Quit() { quitRequested = true; }
		// Nothing opens; the request is printed.
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen {
		static readonly Resolution screen = new Resolution { width = 1280, height = 720, refreshRate = 60 };
		static Resolution requested = screen;
		static bool requestedFullscreen;

		public static int width { get { return screen.width; } }
		public static int height { get { return screen.height; } }
		public static Resolution currentResolution { get { return screen; } }
		/// <summary>
		/// Only the one fixed resolution is listed, unlike Unity, which lists every mode the
		/// display supports.
		/// </summary>
		public static Resolution[] resolutions { get { return new[] { screen }; } }

		// Kept, but the screen stays 1280x720.
		public static void SetResolution(int width, int height, bool fullscreen) {
			requested = new Resolution { width = width, height = height, refreshRate = screen.refreshRate };
			requestedFullscreen = fullscreen;
		}
	}

	public enum ShadowQuality {
		Disable = 0,
		HardOnly = 1,
		All = 2,
	}

	public enum ShadowResolution {
		Low = 0,
		Medium = 1,
		High = 2,
	}

	public static class QualitySettings {
		public static int shadowCascades { get; set; } = 4;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static int vSyncCount { get; set; } = 1;
	}

	public static class SystemInfo {
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "Null Device"; } }
		public static string graphicsDeviceVersion { get { return "Null Device"; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// <summary>
		/// Always 0 in this stub; Unity reports the processor's frequency in MHz.
		/// </summary>
		public static int processorFrequency { get { return 0; } }
		/// <summary>
		/// Megabytes that the .NET garbage collector reports as available to the process, which can
		/// be less than the machine's total memory that Unity reports.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
