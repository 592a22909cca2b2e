using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FilterConfigPanel {
	public void Hide() { }
	public void ShowFiltersForGridItem(ConfigurableProperty configurableProperty) { }
}
