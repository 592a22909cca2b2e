using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighlightAnimator : MonoBehaviour {
	public float highlightProgress;
	public bool isHighlighted;
}
