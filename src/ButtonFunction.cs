/*
 * Holds a button's label and the menu function it triggers.
 */
using UnityEngine;

public struct ButtonFunction {
   public string label;
   public MenuFunction function;
   public ButtonFunction (string label, MenuFunction function) {
      this.label = label;
      this.function = function;
   }
}
