using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common {
	public class pb_Face {
		public int[] distinctIndices { get; }
	}
}
