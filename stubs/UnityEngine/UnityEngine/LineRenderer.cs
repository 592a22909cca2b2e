using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class LineRenderer : Renderer {
		public Vector3 GetPosition(int index) { return default; }
		public void SetPosition(int index, Vector3 position) { }
		public Color endColor { get; set; }
		public float endWidth { get; set; }
		public int positionCount { get; set; }
		public Color startColor { get; set; }
		public float startWidth { get; set; }
		public float widthMultiplier { get; set; }
	}
}
