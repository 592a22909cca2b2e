using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class LayoutElement : Behaviour {
		public float minHeight { get; set; }
		public float preferredWidth { get; set; }
	}
}
