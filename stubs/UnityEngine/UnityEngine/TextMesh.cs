using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class TextMesh : Component {
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public Color color { get; set; }
		public int fontSize { get; set; }
		public string text { get; set; }
	}
}
