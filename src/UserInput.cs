using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserInput {
	public void OnCursorModeChanged(CustomCursorMode cursorMode) { }
	public void UpdateInput() { }
	public UnityEngine.Vector2 cameraMoveInput;
	public int cameraRotateDirection;
	public int cameraRotateDirectionVertical;
	public GameActionSet gameActionSet;
	public bool isControlButtonDown;
	public bool isInCameraLookMode;
	public bool isInCameraPanMode;
	public bool isMultiBuildButtonDown;
	public UnityEngine.Vector2 /*guess: Vector2 or Vector3*/ mouseDelta;
	public int zoomInput;
}
