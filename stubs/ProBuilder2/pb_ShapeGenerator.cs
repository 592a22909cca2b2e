using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common {
	public static class pb_ShapeGenerator {
		public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth) { return default; }
	}
}
