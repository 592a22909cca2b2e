using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EntityHighlightPanel : MonoBehaviour {
	public void Hide() { }
	public bool IsShowingTarget(CursorTarget target) { return default; }
	public bool IsShowingTarget(BehaviorTarget target) { return default; }
	public void Refresh() { }
	public void Show(CursorTarget selectedTarget) { }
	public BehaviorTarget behaviorTarget;
	public bool debug;
	public Image /*guess*/ highlightImage;
}
