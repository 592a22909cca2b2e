/*
 * A grid cell that hands display and clicks to the ConfigurableProperty given in Load, which
 * receives this cell and the owning object. Until Load runs, Refresh and OnClick do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TriggerTypeGridItem : GridItem {

	private ConfigurableProperty configurableProperty;

	public void Load(object parentObject, ConfigurableProperty property)
	{
		configurableProperty = property;
		configurableProperty.Load(this, parentObject);
		this.Refresh();
	}

	public override void Refresh()
	{
		if(configurableProperty != null)
		{
			configurableProperty.Display();
		}
	}

	public override void OnClick()
	{
		if(configurableProperty != null)
		{
			configurableProperty.OnClick();
		}
	}
}
