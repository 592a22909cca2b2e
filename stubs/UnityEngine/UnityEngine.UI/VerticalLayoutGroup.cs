using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
	public class VerticalLayoutGroup : LayoutGroup {
	}
}
