using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FilterConfigPanel : MenuPanel {
	public void ShowFiltersForGridItem(ConfigurableProperty configurableProperty) { }
}
