/*
 * Provides one reusable parameter row that the Load methods switch into string, float, bool,
 * enumeration, function-slot or add-button mode, showing only the widget that mode needs. Each
 * Load call stores the caller's setter in actionDelegate, or a property's setter in
 * onSelectedDelegate. The widget callbacks then pass the edited value through that setter and call
 * GameManager.RebuildTerrain. isLoading is raised while the row writes to its own slider or
 * toggle, so the change callbacks ignore those writes.
 */
using Beam.Events;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Beam;

public class TerrainGenUIParameter : ListItem
{
	#region editor
	public Slider slider;
	/// <summary>
	/// Scale between slider units and real values. The slider only holds whole numbers, so one step
	/// equals 1/sliderDivisor.
	/// </summary>
	private float sliderDivisor;

	public Button button;
	public Text functionButtonText;

	public InputField inputField;
	public Toggle toggle;

	/// <summary>
	/// Non-null only in string mode. OnInputSubmit uses it to tell text rows from float rows.
	/// </summary>
	public string stringProperty;

	public ActionDelegate actionDelegate;

	public TerrainGenFunction genFunction;

	public delegate TerrainGenFunction OnAddNewFunction(TerrainFunctionType functionType);
	public OnAddNewFunction onAddNewFunctionDelegate;
	/// <summary>
	/// True for function slots, where a newly created function is navigated into, and false for the
	/// Add button, where the menu is only refreshed.
	/// </summary>
	public bool isCreatingNewRootFunction;
	#endregion

	public delegate void OnSelected(object selectedObject);
	public OnSelected onSelectedDelegate;

	private bool isLoading;

	public List<object> propertyItemOptions;

	public void LoadString(string labelText, string stringProperty, System.Action<string> setOutput)
	{
		buttonText.text = labelText;
		this.stringProperty = stringProperty;

		button.gameObject.SetActive(false);
		slider.gameObject.SetActive(false);
		toggle.gameObject.SetActive(false);

		inputField.text = stringProperty;

		inputField.GetComponent<RectTransform>().sizeDelta = new Vector2(170, 26);
		inputField.textComponent.alignment = TextAnchor.MiddleCenter;


		// Text reaches the setter only on submit, and string edits trigger no terrain rebuild.
		actionDelegate = new ActionDelegateResponder<string>(setOutput);
	}

	public void OnInputSelected()
	{
		Debug.Log("!ON SELECT");
	}

	public void LoadButton(string labelText, OnAddNewFunction addNewFunctionDelegate)
	{
		// The row label is fixed, and labelText is placed on the button itself.
		buttonText.text = "Add New Function";
		button.gameObject.SetActive(true);
		functionButtonText.text = labelText;
		slider.gameObject.SetActive(false);
		toggle.gameObject.SetActive(false);
		inputField.gameObject.SetActive(false);
		
		this.onAddNewFunctionDelegate = addNewFunctionDelegate;
		this.isCreatingNewRootFunction = false;
	}

	public void LoadFloat(string labelText, float floatProperty, float sliderMin, float sliderMax, System.Action<float> onChanged)
	{
		isLoading = true;

		buttonText.text = labelText;
		stringProperty = null;
		button.gameObject.SetActive(false);
		slider.gameObject.SetActive(true);
		toggle.gameObject.SetActive(false);

		inputField.text = floatProperty.ToString();

		// The range is tested against the new min and max, which are assigned to the slider below.
		if(Mathf.Abs(Mathf.Abs(sliderMax) - Mathf.Abs(sliderMin)) <= 2f)
		{
			//dealing with a smaller range, add more slider precision
			sliderDivisor = 100f;
		}else 
		{
			sliderDivisor = 2f;
		}

		slider.wholeNumbers = true;

		// The precision test compares magnitudes, not range width. With -1..1 the result is 0 and
		// with 0..1 it is 1, so both use 100 (steps of 0.01). With 1..200 the result is 199, so it
		// uses 2 (steps of 0.5). With -50..50 the result is also 0, so that slider spans
		// -5000..5000.
		slider.maxValue = sliderMax * sliderDivisor;
		slider.minValue = sliderMin * sliderDivisor;
		// isLoading makes OnSliderChanged return early if this assignment raises it, so loading
		// never writes back or rebuilds.
		slider.value = floatProperty * sliderDivisor;


		actionDelegate = new ActionDelegateResponder<float>(onChanged);

		isLoading = false;
	}

	public void LoadBool(string labelText, ref bool v)
	{
	}

	public void LoadBool(string labelText, bool boolProperty, System.Action<bool> setOutput)
	{
		isLoading = true;
		buttonText.text = labelText;


		actionDelegate = new ActionDelegateResponder<bool>(setOutput);

		button.gameObject.SetActive(false);
		slider.gameObject.SetActive(false);
		toggle.gameObject.SetActive(true);

		inputField.gameObject.SetActive(false);
		// Assigned while isLoading is set, so OnToggleChanged does not write the existing value
		// back and rebuild.
		toggle.isOn = boolProperty;

		isLoading = false;

	}

	public void LoadEnumeration<T>(string labelText, T objProperty, System.Action<T> setOutput)
	{
		buttonText.text = labelText;
		button.gameObject.SetActive(true);
		functionButtonText.text = TextDisplay.GetLabel(objProperty);
		slider.gameObject.SetActive(false);
		toggle.gameObject.SetActive(false);
		inputField.gameObject.SetActive(false);

		// Every value of T becomes an option. A non-null list is what sends OnButtonPressed to the
		// value picker.
		propertyItemOptions = new List<object>();
		foreach(T type in System.Enum.GetValues(typeof(T)))
		{
			propertyItemOptions.Add(type);
		}

		actionDelegate = new ActionDelegateResponder<T>(setOutput);

	}

	public void LoadPropertyItem<T>(string labelText, PropertyItem<T> propertyItem)
	{
		buttonText.text = labelText;
		button.gameObject.SetActive(true);
		functionButtonText.text = TextDisplay.GetLabel(propertyItem.value);
		slider.gameObject.SetActive(false);
		toggle.gameObject.SetActive(false);
		inputField.gameObject.SetActive(false);

		this.propertyItemOptions = new List<object>();
		foreach(T type in System.Enum.GetValues(typeof(T)))
		{
			this.propertyItemOptions.Add(type);
		}

		// The selection goes to the property item's SetFromObject instead of to an action
		// delegate.
		this.onSelectedDelegate = propertyItem.SetFromObject;
	}
	/// <summary>
	/// Receives the value chosen in the item picker. Both delegates are tried, so whichever one the
	/// Load call set receives it; then the button label shows the choice and the terrain is
	/// rebuilt.
	/// </summary>
	public void OnSelectedPropertyOption(object obj)
	{
		Debug.Log(" DELEGATE GOT: " + obj);

		if(actionDelegate != null)
		{
			Debug.Log("! EXECUTE ACTION DELEGATE");
			actionDelegate.Execute(obj);
		}
		
		if(onSelectedDelegate != null)
		{
			onSelectedDelegate(obj);
		}

		functionButtonText.text = TextDisplay.GetLabel(obj);
			
		GameManager.Instance.RebuildTerrain();
	}

	public void LoadFunction(string labelText, TerrainGenFunction function, OnAddNewFunction addNewFunctionDelegate)
	{
		genFunction = function;
		buttonText.text = labelText;
		button.gameObject.SetActive(true);
		slider.gameObject.SetActive(false);
		toggle.gameObject.SetActive(false);
		inputField.gameObject.SetActive(false);

		if(null == function)
		{
			functionButtonText.text = "[Empty]";
		} else 
		{
			functionButtonText.text = function.displayName;
		}

		this.onAddNewFunctionDelegate = addNewFunctionDelegate;
		this.isCreatingNewRootFunction = true;
	}

	/// <summary>
	/// Branches on what the Load call left behind: a stored function is navigated into, an options
	/// list opens the value picker, and otherwise a picker of the three creatable function types
	/// opens.
	/// </summary>
	public void OnButtonPressed()
	{
		if(null != genFunction)
		{
			Menu.Instance.terrainGenMenu.PushToFunction(genFunction);
		}else if(propertyItemOptions != null)
		{	
			Debug.Log("!Property type: " + propertyItemOptions.Count);
			Menu.Instance.itemPickerPanel.ShowList(propertyItemOptions, OnSelectedPropertyOption);
		}else
		{
			List<object> collection = new List<object>();
			collection.Add(TerrainFunctionType.Stack);
			collection.Add(TerrainFunctionType.Noise);
			collection.Add(TerrainFunctionType.Comparator);
			Menu.Instance.itemPickerPanel.ShowList(collection, OnChoseNewFunction);
		}
	}

	public void OnChoseNewFunction(object obj)
	{
		// The cast matches the TerrainFunctionType values that OnButtonPressed put in the picker.
		TerrainFunctionType type = (TerrainFunctionType)obj;

		if(onAddNewFunctionDelegate != null)
		{
			TerrainGenFunction newFunction = onAddNewFunctionDelegate(type);
			// A function slot opens the new function. The stack Add button stays in place and
			// redraws, so the new child row appears.
			if(isCreatingNewRootFunction)
			{
				Menu.Instance.terrainGenMenu.PushToFunction(newFunction);
			} else 
			{
				Menu.Instance.terrainGenMenu.Refresh();
			}
			GameManager.Instance.RebuildTerrain();
		}
	}

	public void OnInputSubmit()
	{
		Debug.Log("On input submit: " + inputField.text);
		Menu.IsInTextInputField = false;

		float v;
		if(stringProperty != null)
		{
			if(actionDelegate != null)
			{
				actionDelegate.Execute(inputField.text);
			}
		}else if(float.TryParse(inputField.text, out v))
		{
			isLoading = true;
			// The typed value passes through the slider first, so it is clamped to the slider
			// range and rounded to a whole step. With divisor 2, typing 3.3 gives 6.6, which is
			// stored as 7, so 3.5 is sent. Text that does not parse sends nothing and skips the
			// rebuild.
			slider.value = v * sliderDivisor;
			isLoading = false;

			if(actionDelegate != null)
			{
				actionDelegate.Execute(slider.value / sliderDivisor);
			}

			GameManager.Instance.RebuildTerrain();
		}
		// Redraws the selected category row so that a renamed function shows its new name. The
		// cast assumes the row lives in a TerrainGenMenu.
		TerrainGenMenu pan = (TerrainGenMenu)parentListPanel;
		if(null != pan.selectedCategoryButton)
		{
			pan.selectedCategoryButton.ReloadDisplay();
		}
	}

	public void OnToggleChanged()
	{
		if(isLoading)
		{
			return;
		}

		if(actionDelegate != null)
		{
			actionDelegate.Execute(toggle.isOn);
		}

		GameManager.Instance.RebuildTerrain();
	}

	public void OnSliderChanged()
	{
		if(isLoading)
		{
			return;
		}

		// Converts back to real units (for example, slider 37 with divisor 100 sends 0.37) and
		// mirrors the result into the input field.
		float v = slider.value / sliderDivisor;
		if(actionDelegate != null)
		{
			actionDelegate.Execute(v);
		}
		inputField.text = v.ToString();
		GameManager.Instance.RebuildTerrain();
	}
}
