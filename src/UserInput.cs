/*
 * Turns each frame's devices into fields and calls. UpdateInput first records mouse movement and
 * the modifier keys. It stops early while text is typed or a binding is captured. Otherwise it
 * fills the camera fields, and only in game goes on to the pointer actions, cancel and pause.
 * After that, a modal menu, the game menu key or the console key can end the frame before the
 * cursor, menu and hotbar keys run. OnCursorModeChanged stores the mode that decides what the
 * rotate key does.
 */
using UnityEngine;

/// <summary>
/// Reads the game's actions once a frame (CustomCursor.Update calls UpdateInput) and hands each to
/// the cursor, the menus or the clock. The camera fields are read by CameraManager.
/// </summary>
public class UserInput : MonoBehaviour {
	public GameActionSet gameActionSet;

	/// <summary>
	/// Both modifier flags are refreshed every call, even in frames where commands are blocked.
	/// </summary>
	public bool isControlButtonDown;
	public bool isMultiBuildButtonDown;
	public bool isInCameraLookMode;
	public bool isInCameraPanMode;

	public Vector2 mouseDelta;
	public Vector2 cameraMoveInput;
	public int cameraRotateDirection;
	public int cameraRotateDirectionVertical;
	public int zoomInput;

	CustomCursorMode cursorMode;
	/// <summary>
	/// Seeded in Awake, so the first delta measures movement since Awake rather than from the
	/// screen origin.
	/// </summary>
	Vector3 lastMousePosition;

	CustomCursor cursor { get { return CustomCursor.Instance; } }

	void Awake() {
		gameActionSet = new GameActionSet();
		lastMousePosition = Input.mousePosition;
	}

	public void OnCursorModeChanged(CustomCursorMode cursorMode) {
		this.cursorMode = cursorMode;
	}

	public void UpdateInput() {
		GameActionSet a = gameActionSet;
		// Updated before any early return, so the delta never spans several frames.
		mouseDelta = Input.mousePosition - lastMousePosition;
		lastMousePosition = Input.mousePosition;
		isControlButtonDown = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		isMultiBuildButtonDown = Input.GetKey(KeyCode.LeftShift);

		// Keys typed into the admin console, or offered for a binding, are not commands.
		if (Menu.IsInTextInputField || a.IsListeningForBinding) {
			// Only movement, rotation and zoom are zeroed. isInCameraLookMode and
			// isInCameraPanMode keep their last values while input is blocked.
			cameraMoveInput = Vector2.zero;
			cameraRotateDirection = 0;
			zoomInput = 0;
			return;
		}
		isInCameraPanMode = a.CameraPanMode.IsPressed;
		// Look mode latches on the press and release edges rather than reading the held state each
		// frame.
		if (a.CameraLookMode.WasPressed) {
			isInCameraLookMode = true;
		} else if (a.CameraLookMode.WasReleased) {
			isInCameraLookMode = false;
		}
		cameraMoveInput = a.CameraMove.Value;
		// Axis values are rounded to steps: 0.6 gives 1, -0.6 gives -1 and 0.4 gives 0.
		cameraRotateDirection = Mathf.RoundToInt(a.CameraRotate.Value);
		zoomInput = Mathf.RoundToInt(a.CameraZoom.Value);

		// Outside the game state, the camera fields stay live while every command below is
		// skipped.
		if (GameManager.Instance.gameState != GameState.InGame) {
			return;
		}
		// UpdateAction sends at most one of down, hold and release per action each frame, checked
		// in that order.
		UpdateAction(a.PrimaryAction, cursor.primaryAction);
		UpdateAction(a.SecondaryAction, cursor.secondaryAction);

		// Escape is the hard-wired second Cancel key; only it falls through to the game menu.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is tested first, so when it is also bound to Cancel, a single press calls
			// Escape once, with true.
			cursor.Escape(true);
		} else if (a.Cancel.WasPressed) {
			cursor.Escape(false);
		}
		if (a.TogglePause.WasPressed) {
			TimeManager.TogglePause();
		}
		// Checked after pause, so pause still works under a modal menu. The modal menu then
		// handles its own hotkeys and takes the rest of the frame.
		if (null != Menu.Instance.activeModalMenu) {
			Menu.Instance.activeModalMenu.CheckModalHotkeys();
			return;
		}
		if (a.OpenGameMenu.WasPressed) {
			Menu.Instance.ShowGameMenu();
			return;
		}
		if (a.AdminConsole.WasPressed) {
			Menu.Instance.debugInput.gameObject.SetActive(true);
			Menu.Instance.debugInput.ActivateInputField();
			// Setting the flag makes the following frames return early at the text-input check
			// until it is cleared elsewhere.
			Menu.IsInTextInputField = true;
			return;
		}
		UpdateCursorKeys(a);
		UpdateMenuKeys(a);
		UpdateHotbarKeys(a);
	}

	void UpdateAction(InControl.PlayerAction input, CursorAction action) {
		if (input.WasPressed) {
			cursor.OnActionDown(action);
		} else if (input.IsPressed) {
			cursor.OnActionHold(action);
		} else if (input.WasReleased) {
			cursor.OnActionRelease(action);
		}
	}

	void UpdateCursorKeys(GameActionSet a) {
		// Either Shift key reverses the rotation.
		bool reverse = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		if (a.AltCursor.WasPressed) {
			cursor.AltCursor();
		}
		// R rotates in a build mode or a rotatable selection; otherwise it is the research key.
		if (a.ObjectRotate.WasPressed && CustomCursorMode.Select != cursorMode) {
			cursor.RotateCursor(reverse);
		} else if (a.ObjectRotate.WasPressed && cursor.IsSelectionRotateable()) {
			cursor.TryRotateSelected(reverse);
		} else if (a.ResearchMenu.WasPressed) {
			Menu.Instance.researchPanel.Toggle();
		}
		if (a.Delete.WasPressed) {
			cursor.OnDeletePressed();
		}
		if (a.CopyCursorHighlight.WasPressed) {
			cursor.CopyCurrentHighlight();
		}
		if (a.ToggleRemoveCursor.WasPressed) {
			if (CursorTool.RemoveBlock == cursor.cursorTool) {
				cursor.ToggleBackToBuildType();
			} else {
				// The build type is stored before switching to removal, so ToggleBackToBuildType
				// can return to it on the next press.
				cursor.StoreBuildType();
				cursor.TrySetCursor(CursorTool.RemoveBlock);
			}
		}
		if (a.ToggleMoveCursor.WasPressed) {
			cursor.TrySetCursor(CursorTool.Move);
		}
		if (a.ActivateBlock.WasPressed) {
			cursor.TryActivateCurrent();
		}
	}

	void UpdateMenuKeys(GameActionSet a) {
		// The data overlay shows only while the key is held: press shows it and release hides it.
		if (a.DataOverlay.WasPressed) {
			Menu.Instance.ShowDataOverlay();
		} else if (a.DataOverlay.WasReleased) {
			Menu.Instance.HideDataOverlay();
		}
		if (a.ManaPipeOverlay.WasPressed) {
			Menu.Instance.ToggleLogicPlane(StructureOverlayLayer.Mana);
		}
		if (a.SteamPipeOverlay.WasPressed) {
			Menu.Instance.ToggleLogicPlane(StructureOverlayLayer.Steam);
		}
		if (a.BuildMenu.WasPressed) {
			Menu.Instance.buildMenu.Toggle();
		}
		if (a.Help.WasPressed) {
			Menu.Instance.guideMenu.Toggle();
		}
		if (a.QuickSave.WasPressed) {
			Menu.Instance.fileMenu.QuickSave();
		}
		if (a.Screenshot.WasPressed) {
			Menu.Instance.fileMenu.TakeScreenshot();
		}
	}

	// 1-8 activate a hotbar slot, Shift+(1-8) store the cursor's object into it; F1-F4 pick a preset.
	void UpdateHotbarKeys(GameActionSet a) {
		if (a.ToggleHotbar.WasPressed) {
			Menu.Instance.hotbarPanel.Toggle();
		}
		InControl.PlayerAction[] items = { a.ActivateHotbarItem1, a.ActivateHotbarItem2, a.ActivateHotbarItem3, a.ActivateHotbarItem4,
			a.ActivateHotbarItem5, a.ActivateHotbarItem6, a.ActivateHotbarItem7, a.ActivateHotbarItem8 };
		for (int i = 0; i < items.Length; i++) {
			if (!items[i].WasPressed) {
				continue;
			}
			// Only the left Shift key stores a slot here, unlike rotation, which accepts either
			// Shift key.
			if (Input.GetKey(KeyCode.LeftShift)) {
				Menu.Instance.hotbarPanel.StoreCursorInSlot(i);
			} else {
				Menu.Instance.hotbarPanel.ActivateSlot(i);
			}
		}
		InControl.PlayerAction[] groups = { a.ActivateHotbarGroup1, a.ActivateHotbarGroup2, a.ActivateHotbarGroup3, a.ActivateHotbarGroup4 };
		for (int i = 0; i < groups.Length; i++) {
			// Presets beyond the stored records are ignored: with two records, only the first two
			// preset keys do anything.
			if (groups[i].WasPressed && i < GameManager.Instance.hotbarConfigRecords.Count) {
				Menu.Instance.hotbarPanel.LoadConfigRecord(GameManager.Instance.hotbarConfigRecords[i]);
			}
		}
	}
}
