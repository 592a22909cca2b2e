using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CursorPreview : MonoBehaviour {
	public void UpdatePreview() { }
	public bool isStale;
	public List<GridPos> previewPath;
}
