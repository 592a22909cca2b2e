// Stand-in for the player's pointer and keyboard on Unity's UI: the input-script commands
// `press NAME`, `hover NAME`, `slide NAME VALUE`, `type TEXT` and `screen`.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UiCommands {
	// Clicks the first active, interactable Button (else Toggle, else InputField, which takes the keyboard) on a
	// GameObject of that name or label (its first Text, unless a field's typed text); "PARENT/NAME" also asks that of its parent (e.g. "H Scale/Input").
	public static void Press(string name) {
		List<Behaviour> found = new List<Behaviour>();
		found.AddRange(UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable && IsShown(b) && Named(b, name)));
		found.AddRange(UnityEngine.Object.FindObjectsOfType<Toggle>().Where(t => t.interactable && IsShown(t) && Named(t, name)));
		found.AddRange(UnityEngine.Object.FindObjectsOfType<InputField>().Where(f => IsShown(f) && Named(f, name)));
		if (found.Count == 0) {
			Console.WriteLine("press: no active button, toggle or input field named " + name);
			return;
		}
		Behaviour first = InSceneOrder(found).First();
		EventSystem.isPressingUi = true;
		try {
			if (first is Button button) {
				button.onClick.Invoke();
			} else if (first is Toggle toggle) {
				toggle.isOn = !toggle.isOn;
			} else {
				((InputField)first).ActivateInputField();
			}
		} finally {
			EventSystem.isPressingUi = false;
		}
	}

	static bool Named(Component c, string name) {
		int i = name.LastIndexOf('/');
		if (i >= 0) {
			return c.transform.parent != null && Named(c, name.Substring(i + 1)) && Named(c.transform.parent, name.Substring(0, i));
		}
		Text label = c.GetComponentInChildren<Text>();
		// What a player typed into a field is not a label.
		bool typed = label != null && label.GetComponentInParent<InputField>()?.textComponent == label;
		return c.gameObject.name == name || (label != null && !typed && label.text == name);
	}

	// Moves the pointer onto the first active UI object (under a Canvas) of that name or label, as Press finds them;
	// null takes it off the UI.
	public static void Hover(string name) {
		GameObject target = null;
		if (name != null) {
			Behaviour found = InSceneOrder(UnityEngine.Object.FindObjectsOfType<Behaviour>()
				.Where(b => IsShown(b) && Named(b, name) && b.GetComponentInParent<Canvas>() != null)).FirstOrDefault();
			if (found == null) {
				Console.WriteLine("hover: no active UI object named " + name);
				return;
			}
			target = found.gameObject;
		}
		if (EventSystem.current != null) {
			EventSystem.current.Hover(target);
		}
	}

	// Drags the first active Slider of that name or label, as Press finds them, to the value (raising onValueChanged).
	public static void Slide(string name, float value) {
		Slider slider = InSceneOrder(UnityEngine.Object.FindObjectsOfType<Slider>().Where(s => IsShown(s) && Named(s, name))).FirstOrDefault();
		if (slider == null) {
			Console.WriteLine("slide: no active slider named " + name);
			return;
		}
		EventSystem.isPressingUi = true;
		try {
			slider.value = value;
		} finally {
			EventSystem.isPressingUi = false;
		}
	}

	// Types into the focused input field (else the only active one) and presses Enter.
	public static void Type(string text) {
		InputField field = InputField.focused;
		if (field == null || !field.isFocused) {
			InputField[] shown = UnityEngine.Object.FindObjectsOfType<InputField>().Where(IsShown).ToArray();
			field = shown.Length == 1 ? shown[0] : null;
		}
		if (field == null) {
			Console.WriteLine("type: no focused input field");
			return;
		}
		field.text = text;
		field.EndEdit();
	}

	// Prints every active Text that shows something, every active Slider's value and every active filled Image's fill,
	// with its hierarchy path.
	public static void Screen() {
		IEnumerable<Behaviour> shown = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => IsShown(t) && !string.IsNullOrEmpty(t.text))
			.Concat<Behaviour>(UnityEngine.Object.FindObjectsOfType<Slider>().Where(IsShown))
			.Concat(UnityEngine.Object.FindObjectsOfType<Image>().Where(i => IsShown(i) && i.type == Image.Type.Filled));
		foreach (Behaviour b in InSceneOrder(shown)) {
			string value = b is Text t ? t.text.Replace("\r", "").Replace('\n', ' ') : b is Slider s ? s.value.ToString() : ((Image)b).fillAmount.ToString();
			Console.WriteLine(PathOf(b.transform) + ": " + value);
		}
	}

	static bool IsShown(Behaviour b) {
		return b.enabled && b.gameObject.activeInHierarchy;
	}

	static string PathOf(Transform t) {
		return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
	}

	// Hierarchy order: by sibling index from the root down; roots keep the order they are found in.
	static IEnumerable<T> InSceneOrder<T>(IEnumerable<T> items) where T : Component {
		List<Transform> roots = new List<Transform>();
		return items.Select(c => new { c, key = OrderKey(c.transform, roots) }).ToList()
			.OrderBy(x => x.key, Comparer<List<int>>.Create(CompareKeys)).Select(x => x.c);
	}

	static List<int> OrderKey(Transform t, List<Transform> roots) {
		List<int> key = new List<int>();
		for (; t.parent != null; t = t.parent) {
			int i = 0;
			foreach (Transform sibling in t.parent) {
				if (sibling == t) {
					break;
				}
				i++;
			}
			key.Insert(0, i);
		}
		if (!roots.Contains(t)) {
			roots.Add(t);
		}
		key.Insert(0, roots.IndexOf(t));
		return key;
	}

	static int CompareKeys(List<int> a, List<int> b) {
		for (int i = 0; i < a.Count && i < b.Count; i++) {
			if (a[i] != b[i]) {
				return a[i].CompareTo(b[i]);
			}
		}
		return a.Count.CompareTo(b.Count);
	}
}
