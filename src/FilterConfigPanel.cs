/*
 * Makes one list button per enum value for whichever of four setting kinds it gets, stores the
 * value on the button's matching field, marks the values the setting reports as current, and on a
 * click hands that button to the setting and closes.
 */
using System;

/// <summary>
/// Lists the choices for a selected structure's setting (gate type, operator, trigger, access) and
/// hands the one clicked to the setting. It sits beside the selection, which stays.
/// </summary>
public class FilterConfigPanel : MenuListPanel {
	ConfigurableProperty configurableProperty;

	public override MenuClassification IsModal() {
		return MenuClassification.OverlayPanel;
	}

	public void ShowFiltersForGridItem(ConfigurableProperty configurableProperty) {
		this.configurableProperty = configurableProperty;
		ClearListItems();
		if (configurableProperty is ConfigurableLogicType) {
			foreach (LogicGateType t in Enum.GetValues(typeof(LogicGateType))) {
				// None is left out for the three enums checked here, while every access value is
				// listed.
				if (t != LogicGateType.None) {
					AddFilterItem(TextDisplay.LabelForLogicType(t)).logicGateType = t;
				}
			}
		} else if (configurableProperty is ConfigurableMathFunction) {
			foreach (MathOperator t in Enum.GetValues(typeof(MathOperator))) {
				if (t != MathOperator.None) {
					AddFilterItem(TextDisplay.LabelForMathOperator(t)).operatorType = t;
				}
			}
		} else if (configurableProperty is ConfigurableTriggerType) {
			foreach (AgentTriggerType t in Enum.GetValues(typeof(AgentTriggerType))) {
				if (t != AgentTriggerType.None) {
					AddFilterItem(TextDisplay.LabelForTriggerType(t)).triggerType = t;
				}
			}
		} else if (configurableProperty is ConfigurableAccess) {
			foreach (AccessType t in Enum.GetValues(typeof(AccessType))) {
				AddFilterItem(TextDisplay.LabelForAccessType(t)).accessType = t;
			}
		}
		// This runs once all buttons exist, and the cast needs each pooled list item to be a
		// FilterItem.
		foreach (ListButton item in listItems) {
			item.SetSelectionState(configurableProperty.IsFilterItemSelected((FilterItem)item));
		}
		// A setting of none of the four kinds still opens, with an empty list.
		Show();
	}

	protected FilterItem AddFilterItem(string label) {
		FilterItem item = (FilterItem)GetListItem();
		item.buttonText.text = label;
		return item;
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		base.OnSelectedItem(selectedItem);
		configurableProperty.OnFilterItemClicked((FilterItem)selectedItem);
		Hide();
	}
}
