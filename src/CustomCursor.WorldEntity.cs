using UnityEngine;

public partial class CustomCursor {
	/// <summary>
	/// The object whose collider is under the mouse, with the hit point and surface normal. Select
	/// and Move aim at everything (agents included, universalSelectionMask); building and tools aim
	/// past agents at the world (staticSelectionMask).
	/// </summary>
	public GameObject WorldEntityAtCursor(out Vector3 hitVector, out Vector3 hitNormal) {
		hitVector = Vector3.zero;
		hitNormal = Vector3.zero;
		LayerMask mask = staticSelectionMask;
		if (CustomCursorMode.Select == primaryCursorMode || CursorTool.Move == cursorTool) {
			mask = universalSelectionMask;
		}
		RaycastHit hit;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, mask)) {
			return null;
		}
		hitVector = hit.point;
		hitNormal = hit.normal;
		return hit.collider.gameObject;
	}
}
