using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Growable : ItemSource {
	public void SetComplete() { }
	public float growProgress;
}
