using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		public Material(Material source) { }
		public void SetColor(string name, Color value) { }
		public void SetFloat(string name, float value) { }
		public void SetTextureOffset(string name, Vector2 value) { }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; }
	}
}
