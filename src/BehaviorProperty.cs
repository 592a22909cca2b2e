using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BehaviorProperty {
	public BehaviorProperty(string key, string value) { }
	public string key;
	public string value;
}
