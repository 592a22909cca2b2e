using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what a click would build: a marker on the highlighted cell, turned to the placing direction
/// and as wide as a building's footprint, and a line through previewPath (a selected agent's route or
/// a dragged pipe run). isStale asks for the marker to be fitted again to a new build item.
/// </summary>
public class CursorPreview : MonoBehaviour {
	public bool isStale;
	public List<GridPos> previewPath = new List<GridPos>();
	GameObject marker;
	LineRenderer pathLine;

	public void UpdatePreview() {
		CustomCursor c = CustomCursor.Instance;
		if (null == marker) {
			marker = Instantiate(PrefabManager.Instance.cursorPreviewPrefab, transform);
			marker.layer = 2;
			pathLine = Instantiate(PrefabManager.Instance.previewLinePrefab, transform).GetComponent<PreviewLine>().lineRenderer;
			isStale = true;
		}
		if (isStale) {
			int width = BuildingType.None == c.cursorBuildingType || Building.LocalBuildFootprint(c.cursorBuildingType).Count == 1 ? 1 : 3;
			marker.transform.localScale = new Vector3(width, 1f, width);
			isStale = false;
		}
		marker.SetActive(c.highlightedTarget.isAssigned && IsBuildPreview(c.previewType));
		if (marker.activeSelf) {
			marker.transform.position = BlockManager.CreateVectorForPos(c.highlightedActionPos, OffsetType.None);
			marker.transform.rotation = GridData.RotationForDir(c.placeDir);
		}
		pathLine.positionCount = previewPath.Count;
		for (int i = 0; i < previewPath.Count; i++) {
			pathLine.SetPosition(i, BlockManager.CreateVectorForPos(previewPath[i], OffsetType.BlockHalf));
		}
	}

	static bool IsBuildPreview(PreviewType type) {
		return PreviewType.Building == type || PreviewType.Structure == type || PreviewType.BuildPath == type
			|| PreviewType.Block == type || PreviewType.Pipe == type || PreviewType.CreateItem == type;
	}
}
