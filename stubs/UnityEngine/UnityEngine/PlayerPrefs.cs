using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerPrefs {
		public static void DeleteKey(string key) { }
		public static float GetFloat(string key) { return default; }
		public static float GetFloat(string key, float defaultValue) { return default; }
		public static int GetInt(string key, int defaultValue) { return default; }
		public static string GetString(string key) { return default; }
		public static string GetString(string key, string defaultValue) { return default; }
		public static bool HasKey(string key) { return default; }
		public static void SetFloat(string key, float value) { }
		public static void SetInt(string key, int value) { }
		public static void SetString(string key, string value) { }
	}
}
