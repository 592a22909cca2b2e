using UnityEngine;

public partial class CustomCursor {
	public GameObject WorldEntityAtCursor(out Vector3 hitVector, out Vector3 hitNormal) { hitVector = default; hitNormal = default; return null; }
}
