// Stand-in for Unity's engine: Time, Random and Debug. A frame is a fixed 1/60 s scaled by timeScale; logs go to standard
// output and, as Unity's player writes them, to output_log.txt in the data folder, begun anew at each boot.
using System;
using System.IO;

namespace UnityEngine {
	public static class Time {
		internal const float step = 1f / 60f;

		public static float timeScale { get; set; } = 1;
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)elapsed; } }
		public static int frameCount { get; private set; }
		static double elapsed;

		internal static void Advance() {
			frameCount++;
			deltaTime = step * timeScale;
			elapsed += (double)timeScale / 60;
		}

		internal static void Reset() {
			timeScale = 1;
			deltaTime = 0;
			elapsed = 0;
			frameCount = 0;
		}
	}

	public static class Random {
		/// <summary>
		/// A fixed seed, renewed by Reset, gives each run the same numbers; Unity seeds its
		/// generator anew at each start.
		/// </summary>
		static System.Random random = new System.Random(0);

		/// <summary>
		/// NextDouble stays below 1, so maxInclusive never comes back, unlike Unity's float Range.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) {
			return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
		}

		public static int Range(int minInclusive, int maxExclusive) {
			return maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
		}

		internal static void Reset() { random = new System.Random(0); }
	}

	public static class Debug {
		static StreamWriter outputLog;

		public static void Log(object message) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		internal static void Write(string line) {
			Console.WriteLine(line);
			if (outputLog == null) outputLog = new StreamWriter(Path.Combine(Application.dataPath, "output_log.txt")) { AutoFlush = true };
			outputLog.WriteLine(line);
		}

		internal static void Reset() {
			outputLog?.Dispose();
			outputLog = null;
		}
	}
}
