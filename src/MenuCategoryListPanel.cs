/*
 * Adds a second, category button list beside MenuListPanel's item list. GetCategoryItem creates
 * the list on first use, instantiates a button under the category grid, and links the button back
 * to this panel as a category button. OnSelectedCategory and SelectCategoryWithObject set each
 * button's selection state by comparison and record selectedCategoryButton, while
 * ClearCategoryItems destroys the buttons and forgets the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuCategoryListPanel : MenuListPanel {
   public ScrollRect categoryScrollRect;
   public VerticalLayoutGroup categoryItemGrid;

   protected List<ListButton> categoryItems;
   public GameObject categoryItemPrefab;

   public ListButton selectedCategoryButton;

   protected void ClearCategoryItems() {
       Menu.ClearGrid(categoryItemGrid);
       if (null != categoryItems) {
         categoryItems.Clear();
      }
      selectedCategoryButton = null;
   }

   /// <summary>
   /// Expects categoryItems to exist already, since it starts null until GetCategoryItem first
   /// runs.
   /// </summary>
   protected virtual void ResetCategoryItems() {
       foreach (ListButton item in categoryItems) {
         item.isSelected = false;
         item.ResetHighlights();
      }
      selectedCategoryButton = null;
   }

   protected ListButton GetCategoryItem() {
      if (null == categoryItems) {
         categoryItems = new List<ListButton>();
      }
      GameObject newListItem = GameObject.Instantiate<GameObject>(categoryItemPrefab, categoryItemGrid.transform);
      ListButton newListButtonItem = newListItem.GetComponent<ListButton>();
      categoryItems.Add(newListButtonItem);
      newListButtonItem.parentListPanel = this;
      newListButtonItem.isCategoryButton = true;
      return newListButtonItem;
   }

   public virtual void OnSelectedCategory(ListButton selectedItem) {
      if (null != categoryItems) {
         foreach (ListButton item in categoryItems) {
            // Exactly the clicked button ends up selected, and every other button is deselected.
            item.SetSelectionState(item == selectedItem);
         }
      }
      selectedCategoryButton = selectedItem;
   }
   public ListButton CategoryButtonWithObject(object obj) {
      foreach (ListButton button in categoryItems) {
         // Returns the first button whose loaded object Equals obj, or null when none match.
         if (button.loadedObject.Equals(obj)) {
            return button;
         }
      }
      return null;
   }
   public void SelectCategoryWithObject(object obj) {
      foreach (ListButton button in categoryItems) {
         // Every button that matches is selected, and selectedCategoryButton ends on the last one.
         // When nothing matches, selectedCategoryButton keeps its earlier value.
         button.SetSelectionState (button.loadedObject.Equals(obj));
         if (button.isSelected) {
            selectedCategoryButton = button;
         }
      }
   }
   protected void ResetBounds() {
      // Moves the item grid back to its anchored origin, which scrolls the list to its starting
      // position.
      listItemGrid.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
   }

   public virtual void OnHoverCategory(ListButton listItem) {

   }
   public virtual void OnHoverOutCategory(ListButton listItem) {

   }
}
