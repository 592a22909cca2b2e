// Stand-in for Unity's UI InputField: holds the text and the keyboard focus. The Player types into
// the focused field (UiCommands.Type), which then raises onEndEdit as Enter does in Unity; Escape or a
// click elsewhere ends the editing too (EventSystem).
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class InputField : Behaviour {
		// The field that ActivateInputField or Select was last called on.
		internal static InputField focused;

		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
		public Text textComponent;
		string current = "";

		public string text {
			get { return current; }
			set {
				value = value ?? "";
				if (current == value) {
					return;
				}
				current = value;
				if (textComponent != null) {
					textComponent.text = value;
				}
				onValueChanged.Invoke(value);
			}
		}

		public bool isFocused { get { return focused == this && enabled && gameObject.activeInHierarchy; } }

		public void ActivateInputField() { focused = this; }
		public void Select() { focused = this; }

		// Enter, Escape or a click elsewhere: the field loses focus, then onEndEdit gets the text.
		internal void EndEdit() {
			if (focused == this) {
				focused = null;
			}
			onEndEdit.Invoke(current);
		}
	}
}
