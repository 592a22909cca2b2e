using System.Globalization;
using UnityEngine.UI;

/// <summary>
/// Takes a typed number for a selected structure's value (a math operand, a timer's duration).
/// Enter hands it to the value; text that is not a number leaves the value as it was.
/// </summary>
public class NumberInputPanel : MenuPanel {
	public InputField inputField;

	ConfigurableFloat configurableFloat;

	public void ShowProperty(ConfigurableFloat configurableFloat) {
		this.configurableFloat = configurableFloat;
		inputField.text = configurableFloat.CurrentValue().ToString(CultureInfo.InvariantCulture);
		Show();
		inputField.ActivateInputField();
		Menu.IsInTextInputField = true;
	}

	public void OnInputSubmit() {
		Menu.IsInTextInputField = false;
		float v;
		if (float.TryParse(inputField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) {
			configurableFloat.OnFloatEntered(v);
		}
		Hide();
	}
}
