using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class InputField : Behaviour {
		public bool isFocused { get; }
		public string text { get; set; }
		public Text textComponent { get; set; }
	}
}
