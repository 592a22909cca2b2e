using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Resources {
		public static T Load<T>(string path) where T : Object { return default; }
	}
}
