using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveToPosition : Behavior {
	public void AssignTarget(NavData idleTarget) { }
}
