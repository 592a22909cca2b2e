using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullSerializer {
	public struct fsAotVersionInfo {
	}
}
