using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSaveFile {
	public static void AutoSave() { }
	public static LoadResult Load(string fileName) { return default; }
	public float cameraElevation;
	public float cameraRotation;
	public TransformData cameraTransform;
	public float cameraZoom;
	public static bool isSaving;
}
