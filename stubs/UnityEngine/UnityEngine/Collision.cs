using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collision {
		public GameObject gameObject { get; }
	}
}
