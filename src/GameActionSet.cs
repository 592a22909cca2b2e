/*
 * Defines the game's input actions on InControl's PlayerActionSet and gives each one a default key
 * or mouse binding. It then overlays any bindings saved in PlayerPrefs under "Bindings". The
 * constructor creates the digital actions first, combines the camera ones into axis actions, adds
 * the defaults, loads saved data and configures how interactive rebinding listens. The rebinding
 * callbacks refresh the controls menu and save the whole set after each accepted binding.
 * LoadBindings, SaveBindings and ResetBindings all share the single "Bindings" PlayerPrefs key.
 */
using InControl;
using UnityEngine;

public class GameActionSet : PlayerActionSet
{
	public PlayerAction PrimaryAction;

	public PlayerAction SecondaryAction;

	public PlayerAction AltCursor;

	public PlayerAction Cancel;

	public PlayerAction Delete;

	public PlayerAction Help;

	public PlayerAction TogglePause;

	public PlayerAction ToggleHotbar;

	public PlayerAction ToggleRemoveCursor;

	public PlayerAction CameraLookMode;

	public PlayerAction CameraPanMode;

	public PlayerAction ToggleMoveCursor;

	public PlayerAction DataOverlay;

	public PlayerAction SteamPipeOverlay;

	public PlayerAction ManaPipeOverlay;

	public PlayerAction BuildMenu;

	public PlayerAction ResearchMenu;

	public PlayerAction CopyCursorHighlight;

	public PlayerAction ActivateHotbarItem1;

	public PlayerAction ActivateHotbarItem2;

	public PlayerAction ActivateHotbarItem3;

	public PlayerAction ActivateHotbarItem4;

	public PlayerAction ActivateHotbarItem5;

	public PlayerAction ActivateHotbarItem6;

	public PlayerAction ActivateHotbarItem7;

	public PlayerAction ActivateHotbarItem8;

	public PlayerAction ActivateHotbarGroup1;

	public PlayerAction ActivateHotbarGroup2;

	public PlayerAction ActivateHotbarGroup3;

	public PlayerAction ActivateHotbarGroup4;

	public PlayerAction OpenGameMenu;

	public PlayerAction QuickSave;

	public PlayerAction Screenshot;

	public PlayerAction CameraMoveForward;

	public PlayerAction CameraMoveBack;

	public PlayerAction CameraMoveLeft;

	public PlayerAction CameraMoveRight;

	/// <summary>
	/// Composite of the four CameraMove actions, built from them in the constructor; it gives one
	/// direction instead of four separate buttons.
	/// </summary>
	public PlayerTwoAxisAction CameraMove;

	public PlayerAction CameraRotateCounterClockwise;

	public PlayerAction CameraRotateClockwise;

	/// <summary>
	/// Composite of the two rotate actions; its sign tells the direction, as set up where it is
	/// created.
	/// </summary>
	public PlayerOneAxisAction CameraRotate;

	public PlayerAction CameraZoomIn;

	public PlayerAction CameraZoomOut;

	/// <summary>
	/// Composite of the two zoom actions; positive means zoom in, negative means zoom out.
	/// </summary>
	public PlayerOneAxisAction CameraZoom;

	public PlayerAction ObjectRotate;

	public PlayerAction AdminConsole;

	public PlayerAction ActivateBlock;

	/// <summary>
	/// Each component action must be created before the axis action that takes it as an argument.
	/// Defaults are added before LoadBindings, so the defaults stay in place whenever nothing has
	/// been saved.
	/// </summary>
	public GameActionSet()
	{
		PrimaryAction = CreatePlayerAction("PlayerActionPrimary");
		SecondaryAction = CreatePlayerAction("PlayerActionSecondary");
		AltCursor = CreatePlayerAction("PlayerActionAlt");
		Cancel = CreatePlayerAction("PlayerActionCancel");
		Delete = CreatePlayerAction("PlayerActionDelete");
		Help = CreatePlayerAction("PlayerActionHelp");
		BuildMenu = CreatePlayerAction("PlayerActionBuildMenu");
		ResearchMenu = CreatePlayerAction("PlayerActionResearchMenu");
		TogglePause = CreatePlayerAction("PlayerActionTogglePause");
		ToggleMoveCursor = CreatePlayerAction("PlayerActionToggleMoveCursor");
		ToggleHotbar = CreatePlayerAction("PlayerActionToggleHotbar");
		ToggleRemoveCursor = CreatePlayerAction("PlayerActionToggleRemoveCursor");
		CameraLookMode = CreatePlayerAction("PlayerActionCameraLookMode");
		CameraPanMode = CreatePlayerAction("PlayerActionCameraPanMode");
		DataOverlay = CreatePlayerAction("PlayerActionDataOverlay");
		SteamPipeOverlay = CreatePlayerAction("PlayerActionSteamPipeOverlay");
		// The action name here does not follow the field name; anything that looks this action up
		// by name must use this string.
		ManaPipeOverlay = CreatePlayerAction("PlayerActionGridOverlay");
		CopyCursorHighlight = CreatePlayerAction("PlayerActionCopyCursorHighlight");
		ActivateHotbarItem1 = CreatePlayerAction("ActivateHotbarItem1");
		ActivateHotbarItem2 = CreatePlayerAction("ActivateHotbarItem2");
		ActivateHotbarItem3 = CreatePlayerAction("ActivateHotbarItem3");
		ActivateHotbarItem4 = CreatePlayerAction("ActivateHotbarItem4");
		ActivateHotbarItem5 = CreatePlayerAction("ActivateHotbarItem5");
		ActivateHotbarItem6 = CreatePlayerAction("ActivateHotbarItem6");
		ActivateHotbarItem7 = CreatePlayerAction("ActivateHotbarItem7");
		ActivateHotbarItem8 = CreatePlayerAction("ActivateHotbarItem8");
		ActivateHotbarGroup1 = CreatePlayerAction("ActivateHotbarGroup1");
		ActivateHotbarGroup2 = CreatePlayerAction("ActivateHotbarGroup2");
		ActivateHotbarGroup3 = CreatePlayerAction("ActivateHotbarGroup3");
		ActivateHotbarGroup4 = CreatePlayerAction("ActivateHotbarGroup4");
		ActivateBlock = CreatePlayerAction("PlayerActionActivateBlock");
		OpenGameMenu = CreatePlayerAction("PlayerActionOpenGameMenu");
		QuickSave = CreatePlayerAction("PlayerActionQuickSave");
		Screenshot = CreatePlayerAction("PlayerActionScreenshot");
		AdminConsole = CreatePlayerAction("PlayerActionAdminConsole");
		CameraMoveLeft = CreatePlayerAction("PlayerActionCameraMoveLeft");
		CameraMoveRight = CreatePlayerAction("PlayerActionCameraMoveRight");
		CameraMoveBack = CreatePlayerAction("PlayerActionCameraMoveBack");
		CameraMoveForward = CreatePlayerAction("PlayerActionCameraMoveForward");
		// Argument order is negative X, positive X, negative Y, positive Y. Pressing D alone gives
		// positive X, and S alone gives negative Y.
		CameraMove = CreateTwoAxisPlayerAction(CameraMoveLeft, CameraMoveRight, CameraMoveBack, CameraMoveForward);
		CameraRotateCounterClockwise = CreatePlayerAction("PlayerActionCameraRotateCounterClockwise");
		CameraRotateClockwise = CreatePlayerAction("PlayerActionCameraRotateClockwise");
		// Clockwise is the negative side and counter-clockwise the positive side, so E yields a
		// negative value and Q a positive one.
		CameraRotate = CreateOneAxisPlayerAction(CameraRotateClockwise, CameraRotateCounterClockwise);
		CameraZoomIn = CreatePlayerAction("PlayerActionCameraZoomIn");
		CameraZoomOut = CreatePlayerAction("PlayerActionCameraZoomOut");
		// Zoom out is negative and zoom in positive. Scrolling the wheel in its positive
		// direction, bound below, therefore gives a positive zoom value.
		CameraZoom = CreateOneAxisPlayerAction(CameraZoomOut, CameraZoomIn);
		ObjectRotate = CreatePlayerAction("PlayerActionObjectRotate");
		// R is also ResearchMenu's default further down, so by default both actions share that
		// key.
		ObjectRotate.AddDefaultBinding(Key.R);
		AltCursor.AddDefaultBinding(Key.Tab);
		PrimaryAction.AddDefaultBinding(Mouse.LeftButton);
		SecondaryAction.AddDefaultBinding(Mouse.RightButton);
		Cancel.AddDefaultBinding(Key.Z);
		Delete.AddDefaultBinding(Key.Delete);
		Help.AddDefaultBinding(Key.Period);
		TogglePause.AddDefaultBinding(Key.Space);
		ToggleHotbar.AddDefaultBinding(Key.H);
		CopyCursorHighlight.AddDefaultBinding(Key.C);
		ToggleRemoveCursor.AddDefaultBinding(Key.X);
		CameraLookMode.AddDefaultBinding(Key.LeftShift);
		CameraPanMode.AddDefaultBinding(Mouse.MiddleButton);
		ToggleMoveCursor.AddDefaultBinding(Key.M);
		DataOverlay.AddDefaultBinding(Key.F);
		BuildMenu.AddDefaultBinding(Key.B);
		ResearchMenu.AddDefaultBinding(Key.R);
		ManaPipeOverlay.AddDefaultBinding(Key.G);
		SteamPipeOverlay.AddDefaultBinding(Key.T);
		ActivateBlock.AddDefaultBinding(Key.Return);
		AdminConsole.AddDefaultBinding(Key.Backquote);
		ActivateHotbarItem1.AddDefaultBinding(Key.Key1);
		ActivateHotbarItem2.AddDefaultBinding(Key.Key2);
		ActivateHotbarItem3.AddDefaultBinding(Key.Key3);
		ActivateHotbarItem4.AddDefaultBinding(Key.Key4);
		ActivateHotbarItem5.AddDefaultBinding(Key.Key5);
		ActivateHotbarItem6.AddDefaultBinding(Key.Key6);
		ActivateHotbarItem7.AddDefaultBinding(Key.Key7);
		ActivateHotbarItem8.AddDefaultBinding(Key.Key8);
		ActivateHotbarGroup1.AddDefaultBinding(Key.F1);
		ActivateHotbarGroup2.AddDefaultBinding(Key.F2);
		ActivateHotbarGroup3.AddDefaultBinding(Key.F3);
		ActivateHotbarGroup4.AddDefaultBinding(Key.F4);
		OpenGameMenu.AddDefaultBinding(Key.F10);
		QuickSave.AddDefaultBinding(Key.F5);
		Screenshot.AddDefaultBinding(Key.F11);
		CameraMoveLeft.AddDefaultBinding(Key.A);
		CameraMoveRight.AddDefaultBinding(Key.D);
		CameraMoveBack.AddDefaultBinding(Key.S);
		CameraMoveForward.AddDefaultBinding(Key.W);
		CameraRotateCounterClockwise.AddDefaultBinding(Key.Q);
		CameraRotateClockwise.AddDefaultBinding(Key.E);
		CameraZoomIn.AddDefaultBinding(Mouse.PositiveScrollWheel);
		CameraZoomOut.AddDefaultBinding(Mouse.NegativeScrollWheel);
		// Runs after the defaults are in place. If no saved string exists, the actions keep the
		// defaults assigned above.
		LoadBindings();
		// If the saved data bound Cancel to Escape, Cancel's bindings are reset to its default
		// (Z), which keeps Escape off Cancel. The listen callback below enforces the same rule
		// during rebinding.
		if (Cancel.HasBinding(new KeyBindingSource(Key.Escape)))
		{
			Debug.Log("! WAS BOUND TO ESCAPE");
			Cancel.ResetBindings();
		}
		// These settings govern interactive rebinding. Several actions in the set may share one
		// input, and each action keeps at most one binding.
		ListenOptions = new BindingListenOptions();
		ListenOptions.AllowDuplicateBindingsPerSet = true;
		ListenOptions.MaxAllowedBindings = 1u;
		ListenOptions.IncludeMouseButtons = true;
		// Returning false rejects the captured input. Pressing Escape while listening aborts the
		// rebind rather than binding Escape, and still refreshes the menu. Any other input is
		// accepted.
		ListenOptions.OnBindingFound = delegate(PlayerAction action, BindingSource BindingSource)
		{
			if (BindingSource == new KeyBindingSource(Key.Escape))
			{
				action.StopListeningForBinding();
				Menu.Instance.controlsMenu.OnBindingChanged();
				return false;
			}
			return true;
		};
		// Runs only for accepted bindings. It refreshes the controls menu and then saves the whole
		// set, so each rebind is stored right away.
		ListenOptions.OnBindingAdded = delegate
		{
			Menu.Instance.controlsMenu.OnBindingChanged();
			SaveBindings();
		};
	}

	/// <summary>
	/// Restores the string written by SaveBindings. Without that key it does nothing, and the
	/// actions keep their current bindings.
	/// </summary>
	public void LoadBindings()
	{
		if (PlayerPrefs.HasKey("Bindings"))
		{
			string data = PlayerPrefs.GetString("Bindings");
			Load(data);
		}
	}

	/// <summary>
	/// Serialises every action's bindings into one string and stores it under the key that
	/// LoadBindings reads.
	/// </summary>
	public void SaveBindings()
	{
		string value = Save();
		PlayerPrefs.SetString("Bindings", value);
	}

	/// <summary>
	/// Restores the default bindings in memory and deletes the saved string. A later LoadBindings
	/// then finds nothing, so the defaults stay in effect.
	/// </summary>
	public void ResetBindings()
	{
		Reset();
		PlayerPrefs.DeleteKey("Bindings");
	}
}
