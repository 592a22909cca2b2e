using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class MeshFilter : Component {
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get; set; }
	}
}
