using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class RectTransform : Transform {
		public Vector2 anchoredPosition { get; set; }
		public Vector2 pivot { get; set; }
		public Vector2 sizeDelta { get; set; }
	}
}
