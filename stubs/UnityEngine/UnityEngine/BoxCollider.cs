using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}
}
