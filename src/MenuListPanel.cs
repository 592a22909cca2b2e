/*
 * Manages a scrolling list of ListButtons built from a prefab under listItemGrid. Each button
 * keeps a back-reference to its panel so clicks and hovers reach the virtual handlers. As
 * ModalDismissable, the panel replaces the active modal whenever it is shown through Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using System;

public class MenuListPanel : MenuPanel {

   public ScrollRect listScrollRect;
   public LayoutGroup listItemGrid;
   public GameObject listItemPrefab;

   protected List<ListButton> listItems;

   public override MenuClassification IsModal () {
      return MenuClassification.ModalDismissable;
   }

   protected void ResetListItems() {
      foreach (ListItem item in listItems) {
         item.isSelected = false;
         item.ResetHighlights();
      }
   }

   protected void ClearListItems() {
       Menu.ClearGrid(listItemGrid);
       if (null != listItems) {
         listItems.Clear();
      }
   }

   protected void ClearListItemsExcept(GameObject excludeObject) {
       // The excluded object stays in the grid but is dropped from listItems, so selection calls
       // no longer reach it.
       Menu.ClearGridExcept(listItemGrid, excludeObject);
       if (null != listItems) {
         listItems.Clear();
      }
   }

   public ListButton GetListItem() {
      return GetListItem(listItemPrefab);
   }

   /// <summary>
   /// Creates the list on first use and links each new button back to this panel for selection and
   /// hover callbacks.
   /// </summary>
   public ListButton GetListItem (GameObject prefab) {
      if (null == listItems) {
         listItems = new List<ListButton>();
      }
      GameObject newListItem = GameObject.Instantiate<GameObject>(prefab, listItemGrid.transform);
      ListButton newListButtonItem = newListItem.GetComponent<ListButton>();
      listItems.Add(newListButtonItem);
      newListButtonItem.parentListPanel = this;
      return newListButtonItem;
   }

   public virtual void OnSelectedItem(ListButton selectedItem) {
      if (null != listItems) {
         foreach (ListButton item in listItems) {
            item.SetSelectionState(item == selectedItem);
         }
      }
   }
   public ListButton ListButtonWithObject(object obj) {
      foreach (ListButton button in listItems) {
         if (button.loadedObject.Equals(obj)) {
            return button;
         }
      }
      return null;
   }

   /// <summary>
   /// Sets each button's selection state by whether its object matches. Unlike the category
   /// version, it records no selected button.
   /// </summary>
   public void SelectItemWithObject(object obj) {
      foreach (ListButton button in listItems) {
         button.SetSelectionState (button.loadedObject.Equals (obj));
      }
   }

   public virtual void OnHoverItem(ListButton listButton) {

   }
   public virtual void OnHoverOutItem(ListButton listButton) {

   }
}
