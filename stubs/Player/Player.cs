// Stand-in for Unity's player: the program's entry point. Builds a scene, then reads input-script commands
// (from a file or standard input) and runs frames.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Player {
	public static int Main(string[] args) {
		string scene = null, script = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else script = args[i];
		}
		Boot(scene);
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while ((line = input.ReadLine()) != null) {
			if (!Execute(line)) break;
		}
		return 0;
	}

	// Clears the engine and builds the main scene, or with "circuit" the circuit prototype's scene.
	public static void Boot(string scene = null) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Reset();
		if (scene == "circuit") Scene.BuildCircuit();
		else Scene.BuildMain();
	}

	// Destroys every scene object (without messages) and restarts time, input and Random. The game's own
	// statics are left as they are.
	public static void Reset() { PlayerLoop.Reset(); }

	// Stops early once the game has called Application.Quit.
	public static void RunFrames(int n) {
		for (int i = 0; i < n && !Application.quitRequested; i++) PlayerLoop.Frame();
	}

	// The last exception a game script threw (and the player logged), for tests.
	public static Exception LastException { get { return PlayerLoop.lastException; } }

	// A prefab asset: not in the scene, so its scripts never wake and searches skip it; Instantiate gives
	// an active copy. Parent children to it before adding their components.
	public static GameObject Prefab(string name) {
		GameObject go = new GameObject(name);
		go.isPrefabAsset = true;
		return go;
	}

	// Runs one input-script command; false for "quit" or once the game has quit. Each input command is followed by one frame.
	public static bool Execute(string line) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (command) {
				case "quit":
					return false;
				case "frames":
					RunFrames(int.Parse(a[0]));
					return !Application.quitRequested;
				case "wait":
					float seconds = Float(a[0]);
					float scale = Time.timeScale > 0 ? Time.timeScale : 1;
					RunFrames((int)Math.Ceiling(seconds / (Time.step * scale) - 1E-3));
					return !Application.quitRequested;
				case "key":
					Input.SetKey(Key(a[0]), true);
					PlayerLoop.Frame();
					Input.SetKey(Key(a[0]), false);
					break;
				case "hold":
					Input.SetKey(Key(a[0]), true);
					break;
				case "release":
					Input.SetKey(Key(a[0]), false);
					break;
				case "mouse":
					Input.SetMousePosition(new Vector3(Float(a[0]), Float(a[1]), 0));
					Ui(() => UiCommands.Hover(null));
					break;
				case "point":
					Camera cam = Camera.main;
					if (cam == null) {
						Console.WriteLine("point: no main camera");
						return true;
					}
					Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(Float(a[0]), Float(a[1]), Float(a[2]))));
					Ui(() => UiCommands.Hover(null));
					break;
				case "click":
					Input.SetKey(Button(a), true);
					PlayerLoop.Frame();
					Input.SetKey(Button(a), false);
					break;
				case "down":
					Input.SetKey(Button(a), true);
					break;
				case "up":
					Input.SetKey(Button(a), false);
					break;
				case "scroll":
					Input.SetScroll(Float(a[0]));
					break;
				case "press":
					Ui(() => UiCommands.Press(rest));
					break;
				case "type":
					Ui(() => UiCommands.Type(rest));
					break;
				case "hover":
					Ui(() => UiCommands.Hover(rest));
					break;
				case "slide":
					string slider = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
					float value = Float(a[a.Length - 1]);
					Ui(() => UiCommands.Slide(slider, value));
					break;
				case "screen":
					Ui(UiCommands.Screen);
					return true;
				default:
					Console.WriteLine("Unknown command: " + line);
					return true;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException) {
			Console.WriteLine("Bad command: " + line);
			return true;
		}
		PlayerLoop.Frame();
		return !Application.quitRequested;
	}

	// The game's code behind a UI event may throw; it is logged as a script's exception. What the event
	// destroyed is gone before the next frame, as at the end of the frame Unity handles the event in.
	static void Ui(Action command) {
		try {
			command();
		} catch (Exception e) {
			PlayerLoop.LogException(e);
		}
		PlayerLoop.DestroyQueued();
	}

	static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static KeyCode Key(string name) {
		if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static KeyCode Button(string[] a) { return KeyCode.Mouse0 + (a.Length > 0 ? int.Parse(a[0]) : 0); }
}
