using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public TextAnchor alignment { get; set; }
		public Color color { get; set; }
		public string text { get; set; }
	}
}
