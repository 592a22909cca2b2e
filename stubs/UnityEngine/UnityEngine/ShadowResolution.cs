using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ShadowResolution {
		High,
		Low,
		Medium,
	}
}
