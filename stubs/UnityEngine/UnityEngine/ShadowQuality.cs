using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ShadowQuality {
		All,
		Disable,
		HardOnly,
	}
}
