using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class Slider : Behaviour {
		public float maxValue { get; set; }
		public float minValue { get; set; }
		public float value { get; set; }
		public bool wholeNumbers { get; set; }
	}
}
