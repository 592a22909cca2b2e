/*
 * Drives an orbiting camera rig. This object is a pivot that turns on Y, verticalRotator tilts for
 * elevation, and the main camera is placed at a local Z offset looking back at the pivot. Each
 * Update reads the cursor's input and accumulates rotation, elevation, zoom and movement. It then
 * blends them toward fixed framings by the welcome animation's progress and the menu's overlay
 * transition. Player values can be copied to and from a GameSaveFile.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the last instance to wake replaces any earlier one.
	/// </summary>
	static CameraManager instance;
	public static CameraManager Instance { get { return instance; } }

	[System.NonSerialized]
	public Camera gameCamera;
	public float rotation = 0f;
	public Transform verticalRotator;
	public float playerElevation;
	public float playerZoom;
	public float playerRotation;

	public TiltShift tiltShift;
	public ScreenSpaceAmbientOcclusion ambientOcclusion;
	public Antialiasing antialiasing;

	public ProgressAnimator welcomeAnimation;
	public float debugAnimationProgress;

	GameSaveFile cameraLocationData;

	/// <summary>
	/// Starts the welcome animation already in its true state, so the slow intro spin in Update
	/// runs from the first frame.
	/// </summary>
	void Awake () {
		instance = this;
		welcomeAnimation = new ProgressAnimator (1);
		welcomeAnimation.JumpToState (true);
		ResetView ();
		gameCamera = Camera.main;
		gameCamera.orthographicSize = 10;
	}

	/// <summary>
	/// Puts the pivot at (0, 5, 0) with 45 degrees of rotation and elevation and zoom -1. At the
	/// default 50-degree field of view, Update turns that zoom into a camera distance of 21.
	/// </summary>
	public void ResetView() {
		this.transform.position = new Vector3 (0, 5, 0);
		playerRotation = 45;
		playerZoom = -1;
		playerElevation = 45;
	}

	/// <summary>
	/// Moves the pivot over the object on X and Z while keeping its current height.
	/// </summary>
	public void CenterOn(GameObject go) {
		Vector3 pos = go.transform.position;
		this.transform.position = new Vector3 (pos.x, this.transform.position.y, pos.z);
	}

	void Update() {

		UserInput input = CustomCursor.Instance.userInput;
		// While the welcome animation targets true, the view turns 4 degrees per second of menu
		// time.
		if (welcomeAnimation.targetState)
			playerRotation += TimeManager.deltaMenuTime * 4;
		welcomeAnimation.UpdateWithTime (TimeManager.deltaMenuTime);
		debugAnimationProgress = welcomeAnimation.progress;

		// Manual rotation is accepted only when no overlay is showing.
		if (Menu.Instance.overlayTransition <= 0) {
			//mouse look
			if (input.isInCameraLookMode) {
				playerRotation += input.mouseDelta.x * 0.35f;
			}
			//arrows
			if (input.cameraRotateDirection != 0) {
				playerRotation += TimeManager.deltaMenuTime * 80 * CustomCursor.Instance.userInput.cameraRotateDirection;
			}
		}

		// C# remainder keeps the sign, so -30 stays -30 and 370 becomes 10.
		playerRotation %= 360;
		float snapping = Mathf.Round (playerRotation / 90f) * 90f;
		// As the overlay fades in, rotation blends toward the nearest multiple of 90; for rotation
		// 100 and overlay 0.5 the result is 95.
		float finalRotation = Mathf.Lerp (playerRotation, snapping, Menu.Instance.overlayTransition);
		gameObject.transform.localRotation = 
			Quaternion.Euler (0, finalRotation, 0);


		if (input.isInCameraLookMode) {
			playerElevation += input.mouseDelta.y * -0.35f;
		}
		if (input.cameraRotateDirectionVertical != 0) {
			playerElevation += TimeManager.deltaMenuTime * input.cameraRotateDirectionVertical * 80;
		}
		// Elevation stays between 10 and just under 90 degrees. The welcome animation then pulls
		// it toward 25, and the overlay pulls it toward straight down.
		playerElevation = Mathf.Clamp (playerElevation, 10, 89.9f);
		float overlay = Menu.Instance.overlayTransition;
		float interOverlay = overlay;

		float lerpedElevation = Mathf.Lerp (playerElevation, 25, welcomeAnimation.progress);
		lerpedElevation = Mathf.Lerp(lerpedElevation, 89.9f, interOverlay);
		verticalRotator.localRotation = Quaternion.Euler (lerpedElevation, 0, 0);

		float fieldOfViewCurve = Mathf.Pow (overlay, 2);
		// Squaring the overlay keeps the field of view near 50 early in the transition: at overlay
		// 0.5 it is 38.125, and at 1 it is 2.5.
		gameCamera.fieldOfView = Mathf.Lerp (50, 2.5f, fieldOfViewCurve);

		//camera motion
		Vector2 decision = input.cameraMoveInput;
		// Keyboard movement covers 25 units per second of menu time along the pivot's forward and
		// right axes.
		float distanceMultiplier = TimeManager.deltaMenuTime * 25;
		if (decision.y > 0)
			this.transform.position += transform.forward * distanceMultiplier * decision.y;
		if (decision.y < 0)
			this.transform.position += transform.forward * distanceMultiplier * decision.y;
		if (decision.x > 0)
			this.transform.position += transform.right * distanceMultiplier;
		if (decision.x < 0)
			this.transform.position -= transform.right * distanceMultiplier;

		//mouse pan
		if (input.isInCameraPanMode) {
			// Panning is scaled by zoom: at -0.2, the closest, the factor is 0.1, and at -4 it is
			// 1.
			float f = Mathf.InverseLerp (-0.2f, -4, playerZoom);
			float reducedPanFactor = Mathf.Lerp (0.1f, 1, f);
			this.transform.position += transform.forward * input.mouseDelta.y * -0.3f * reducedPanFactor;
			this.transform.position += transform.right * input.mouseDelta.x * -0.3f * reducedPanFactor;
		}

		float overlayCurve = Mathf.Pow (overlay, 4);
		// Grows as the field of view narrows so the framing stays similar: 21 at 50 degrees and
		// 420 at 2.5.
		float framingOffset = 2.5f / gameCamera.fieldOfView * 420;
		playerZoom += input.zoomInput * 2;
		playerZoom = Mathf.Clamp (playerZoom, -4, -0.2f);
		float overlayZoom = Mathf.Lerp (playerZoom, -0.5f, welcomeAnimation.progress);
		gameCamera.transform.localPosition = new Vector3 (0, 0, playerZoom * framingOffset);
		gameCamera.transform.LookAt (transform);

		if (tiltShift.enabled)
			UpdateTiltShift ();
		
		// Moving, zooming or horizontal rotation marks the save as stale; vertical rotation and
		// mouse look do not.
		if (decision != Vector2.zero || input.zoomInput != 0 || input.cameraRotateDirection != 0)
			GameManager.Instance.isSaveFileStale = true;
	}

	/// <summary>
	/// Keeps one reusable in-memory snapshot, created on first use.
	/// </summary>
	public void SaveTempCameraState() {
		if (cameraLocationData == null)
			cameraLocationData = new GameSaveFile ();
		SaveCameraState (cameraLocationData);
	}

	/// <summary>
	/// Before any SaveTempCameraState call the snapshot is null, so RestoreCameraState only logs an
	/// error.
	/// </summary>
	public void RestoreTempCameraState() {
		RestoreCameraState (cameraLocationData);
	}

	public void SaveCameraState(GameSaveFile targetFile) {
		if (targetFile == null) {
			Debug.LogError ("No camera save file");
			return;
		}

		targetFile.cameraElevation = playerElevation;
		targetFile.cameraRotation = playerRotation;
		targetFile.cameraZoom = playerZoom;
		targetFile.cameraTransform = new TransformData (this.gameObject.transform);
	}

	/// <summary>
	/// Only the pivot position comes from the transform data. Rotation, elevation and zoom return
	/// through the player fields, which Update applies on the next frame.
	/// </summary>
	public void RestoreCameraState(GameSaveFile sourceFile) {
		if (sourceFile == null) {
			Debug.LogError ("No camera save file");
			return;
		}

		if (sourceFile.cameraTransform != null) {
			this.gameObject.transform.position = sourceFile.cameraTransform.GetPosition ();
		}
		playerElevation = sourceFile.cameraElevation;
		playerRotation = sourceFile.cameraRotation;
		playerZoom= sourceFile.cameraZoom;
	}

	public void UpdateTiltShift() {
		// Reads the x component of the vertical rotator's local rotation quaternion: 0.1 or below
		// gives full tilt, and 0.6 or above gives none. The camera's Z, from -100 to 0, then
		// scales this between half and full. That result times 5 becomes the blur area, blended
		// toward 10 during the welcome animation.
		float tilt = Mathf.InverseLerp (0.6f, 0.1f, verticalRotator.transform.localRotation.x);
		tilt *= Mathf.InverseLerp (-100, 0, gameCamera.transform.localPosition.z) * 0.5f + 0.5f;
		var finalTilt = tilt * 5;
		tiltShift.blurArea = Mathf.Lerp(finalTilt, 10, welcomeAnimation.progress);
		tiltShift.maxBlurSize = Mathf.Lerp (7, 8, welcomeAnimation.progress);
	}
}
