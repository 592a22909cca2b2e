using UnityEngine;

public class InventorySensor : SensorStructure
{
    public PropertyItem<ItemType> itemFilter;
    public MeshRenderer itemRenderer;

    protected override void Awake()
    {
        base.Awake();
        itemFilter = new PropertyItem<ItemType>(UpdateItemRender);
    }

    public override StructureData GetData()
    {
        StructureData data = base.GetData();
        data.AddItem("itemFilter", itemFilter.value);
        return data;
    }

    /// <summary>
    /// The filter is restored before the base load, and the icon is redrawn afterwards.
    /// </summary>
    public override void LoadFromData(StructureData data)
    {
        itemFilter.InitializeValue( data.ItemForProperty("itemFilter"));
        base.LoadFromData(data);
        UpdateItemRender(); 
    }

    /// <summary>
    /// ItemType.None means count every item; any other filter counts only that item. A send is
    /// queued either way.
    /// </summary>
    public void EvalInventory(Inventory inventoryToAssess)
    {
        // if we are set to track all items, measure the total item count
        if (itemFilter.value == ItemType.None)
        {
            currentValue = inventoryToAssess.totalItemCount;
            isQueuedForSend = true;
        }
        else // otherwise, count the filtered items
        {
            currentValue = inventoryToAssess.CountFilter(itemFilter.value); //get count filtered by filter
            isQueuedForSend = true;
        }
    }

    public void UpdateItemRender()
    {
        //update render asset based on filter value
        itemRenderer.material.mainTexture = IconManager.TextureForItem(itemFilter.value); //get sprite from enum value
    }
}
