using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Terrain : Behaviour {
		public float detailObjectDistance { get; set; }
	}
}
