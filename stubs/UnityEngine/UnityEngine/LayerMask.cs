using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
	}
}
