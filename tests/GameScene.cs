using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

// Boots the main scene in process, as the program does. The game's own statics (singletons, flags,
// pause state, caches) go back to their first values before each boot, and PlayerPrefs start empty.
public static class GameScene {
	static Dictionary<FieldInfo, object> firstValues;
	static string dataFolder;

	// A restart (keepData) boots again with the last boot's data folder, so its PlayerPrefs and saves stay.
	public static void Boot(int frames = 3, bool keepData = false) {
		if (firstValues == null) {
			firstValues = GameStatics().ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> entry in firstValues) {
			entry.Key.SetValue(null, entry.Value is UnityEngine.Object ? null : entry.Value);
		}
		if (!keepData) {
			if (dataFolder != null && Directory.Exists(dataFolder)) {
				Directory.Delete(dataFolder, true);
			}
			dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataFolder);
		}
		Player.Boot();
		Player.RunFrames(frames);
	}

	public static void Run(params string[] lines) {
		foreach (string line in lines) {
			Player.Execute(line);
		}
	}

	// A new game on the flat Empty map: the Base at (0,0,0) with its footpath ring, four workers, 10 wood, 50 gold.
	public static void NewEmptyGame() {
		Boot();
		Run("key F10", "press Quit to Main Menu", "press Quit Without Saving", "press New Game", "press Biome", "press Empty", "press Create");
	}

	// Writable static fields of the game's types (global namespace, outside the host program).
	static IEnumerable<FieldInfo> GameStatics() {
		Type[] host = { typeof(Player), typeof(Scene), typeof(Placeholders), typeof(UiCommands) };
		return typeof(GameManager).Assembly.GetTypes()
			.Where(t => t.Namespace == null && !host.Contains(t) && !t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute), false))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsInitOnly && !f.IsLiteral);
	}
}
