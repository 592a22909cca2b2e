/*
 * Base panel that routes Show and Hide through Menu, so modal tracking and the pause check apply.
 * It defaults to an overlay, and it is visible while active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour {

   protected CustomCursor c { get { return CustomCursor.Instance; } }

   public virtual void Show() {
      Menu.Instance.ShowMenu(this);
   }
   public virtual void Hide () {
      Menu.Instance.HideMenu(this);
   }
   public virtual void Toggle() {
      if (IsVisible()) {
         Hide();
      }
      else {
         Show();
      }
   }
   public bool IsVisible() {
      return this.gameObject.activeInHierarchy;
   }
   public virtual bool AllowsObjectSelection () {
      return true;
   }
   public virtual MenuClassification IsModal () {
      return MenuClassification.OverlayPanel;
   }

   public virtual void CheckModalHotkeys() {
   }
}
