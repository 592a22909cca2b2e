using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody : Component {
		public void AddForce(Vector3 force, ForceMode mode) { }
	}
}
