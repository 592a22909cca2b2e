using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems {
	public interface IPointerExitHandler {
	}
}
