using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
	}
}
