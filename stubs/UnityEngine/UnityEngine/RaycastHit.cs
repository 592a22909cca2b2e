using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider { get; }
		public Vector3 point { get; set; }
	}
}
