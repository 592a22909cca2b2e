using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public class PlayerOneAxisAction {
	}
}
