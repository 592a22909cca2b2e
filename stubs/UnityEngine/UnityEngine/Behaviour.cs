using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Behaviour : Component {
		public bool enabled { get; set; }
	}
}
