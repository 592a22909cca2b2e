using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAlignment {
		Center,
	}
}
