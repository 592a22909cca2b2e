using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common {
	public static class pb_Constant {
		public static UnityEngine.Material DefaultMaterial { get; }
	}
}
