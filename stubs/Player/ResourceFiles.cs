// Stand-in for Unity's Resources folder: an asset the code loads by name is a plain text file,
// Resources/<path>.txt under the project root, with one "field value" line per field set. Enums, numbers,
// flags and text are parsed; "prefab" names the component its prefab holds (with a box for the cursor),
// then any "field=value" the editor set on it. Sprite fields get blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class ResourceFiles {
	static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
	static string root;

	// Each boot loads afresh: the last scene's prefabs went with it.
	public static void Install() {
		loaded.Clear();
		Resources.loader = Load;
	}

	static Object Load(string path, Type type) {
		if (loaded.TryGetValue(path, out Object found)) return found;
		string file = Path.Combine(Root(), "Resources", path + ".txt");
		if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
		Object asset = (Object)Activator.CreateInstance(type, true);
		asset.name = Path.GetFileName(path);
		foreach (FieldInfo f in type.GetFields()) {
			if (f.FieldType == typeof(Sprite)) f.SetValue(asset, new Sprite { name = f.Name });
		}
		foreach (string line in File.ReadAllLines(file)) {
			string[] entry = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (entry.Length < 2) continue;
			FieldInfo f = type.GetField(entry[0]);
			f.SetValue(asset, Value(f.FieldType, entry[1].Trim()));
		}
		loaded[path] = asset;
		return asset;
	}

	static object Value(Type type, string text) {
		if (type == typeof(GameObject)) return Prefab(text);
		if (type.IsEnum) return Enum.Parse(type, text);
		if (type == typeof(string)) return text;
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static GameObject Prefab(string text) {
		string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject go = Player.Prefab(parts[0]);
		Component c = go.AddComponent(typeof(ResourceFiles).Assembly.GetType(parts[0]));
		for (int i = 1; i < parts.Length; i++) {
			string[] set = parts[i].Split('=', 2);
			FieldInfo f = c.GetType().GetField(set[0]);
			f.SetValue(c, Value(f.FieldType, set[1]));
		}
		go.AddComponent<BoxCollider>();
		Placeholders.FillAll(go);
		Scene.BlankMaterials(go);
		return go;
	}

	// The folder holding Game.csproj, above the running program's.
	static string Root() {
		if (root != null) return root;
		DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
		while (d != null && !File.Exists(Path.Combine(d.FullName, "Game.csproj"))) d = d.Parent;
		root = d == null ? Directory.GetCurrentDirectory() : d.FullName;
		return root;
	}
}
