using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class Toggle : Behaviour {
		public bool isOn { get; set; }
	}
}
