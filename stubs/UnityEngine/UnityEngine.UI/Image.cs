using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Color color { get; set; }
		public float fillAmount { get; set; }
		public Sprite sprite { get; set; }
	}
}
