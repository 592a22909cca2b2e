using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		Alpha1,
		Alpha2,
		Alpha3,
		C,
		LeftShift,
		P,
	}
}
