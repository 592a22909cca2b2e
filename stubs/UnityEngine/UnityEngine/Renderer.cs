using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled { get; set; }
		public Material material { get; set; }
		public Material sharedMaterial { get; set; }
	}
}
