using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainRevealTrigger : MonoBehaviour {
	public void OnHighlightStateChanged(bool flag) { }
	public void Reveal() { }
}
