using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum HideFlags {
		HideInHierarchy,
	}
}
