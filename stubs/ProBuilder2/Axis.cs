using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common {
	public enum Axis {
		Up,
	}
}
