using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Color {
		public Color(float r, float g, float b, float a) { }
		public Color(float r, float g, float b) { }
		public static Color Lerp(Color a, Color b, float t) { return default; }
		public float b;
		public static Color black { get; }
		public static Color blue { get; }
		public static Color cyan { get; }
		public float g;
		public static Color gray { get; }
		public static Color green { get; }
		public static Color grey { get; }
		public static Color magenta { get; }
		public static Color operator *(Color a, float b) { return default; }
		public float r;
		public static Color red { get; }
		public static Color white { get; }
		public static Color yellow { get; }
	}
}
