using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return default; }
	}
}
