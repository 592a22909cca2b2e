using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public enum Mouse {
		LeftButton,
		MiddleButton,
		NegativeScrollWheel,
		PositiveScrollWheel,
		RightButton,
	}
}
