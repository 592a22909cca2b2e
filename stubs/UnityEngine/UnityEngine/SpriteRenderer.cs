using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class SpriteRenderer : Renderer {
		public Color color { get; set; }
		public Sprite sprite { get; set; }
	}
}
