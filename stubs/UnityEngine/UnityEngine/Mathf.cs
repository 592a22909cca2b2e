using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Mathf {
		public static float Abs(float f) { return default; }
		public static int Abs(int value) { return default; }
		public static int CeilToInt(float f) { return default; }
		public static float Clamp(float value, float min, float max) { return default; }
		public static int Clamp(int value, int min, int max) { return default; }
		public static float Clamp01(float value) { return default; }
		public static float Cos(float f) { return default; }
		public static int FloorToInt(float f) { return default; }
		public const float Infinity = float.PositiveInfinity;
		public static float InverseLerp(float a, float b, float value) { return default; }
		public static float Lerp(float a, float b, float t) { return default; }
		public static float Max(float a, float b) { return default; }
		public static int Max(int a, int b) { return default; }
		public static float Min(float a, float b) { return default; }
		public static int Min(int a, int b) { return default; }
		public static float Min(params float[] values) { return default; }
		public const float PI = 3.14159274F;
		public static float PerlinNoise(float x, float y) { return default; }
		public static float Pow(float f, float p) { return default; }
		public static float Round(float f) { return default; }
		public static int RoundToInt(float f) { return default; }
		public static float Sin(float f) { return default; }
		public static float SmoothStep(float from, float to, float t) { return default; }
	}
}
