/*
 * Base for grid entries that show and edit one value of parentObject; Load must run first, since
 * each subclass casts parentObject to its own type. A default click opens the filter panel for
 * this property, and a picked filter item only refreshes, so subclasses store the value first and
 * then call this base.
 */
using UnityEngine;

public class ConfigurableProperty
{
    public object parentObject;
    public GridItem parentGridItem;

    public void Load(GridItem parentGridItem, object parentObject)
    {
        this.parentGridItem = parentGridItem;
        this.parentObject = parentObject;
    }

    public virtual void Display(){

    }

    public virtual void OnClick()
    {
        Menu.Instance.filterConfigPanel.ShowFiltersForGridItem(this);
    }

    public virtual void OnFilterItemClicked(FilterItem filterItem)
    {
        parentGridItem.Refresh();
    }

    public virtual bool IsFilterItemSelected(FilterItem filterItem)
    {
        return false;
    }
}
