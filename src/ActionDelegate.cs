/*
 * Lets callbacks of any argument type be held through one base class: Execute takes an object, and
 * the generic responder casts it to T before calling its action.
 */
using UnityEngine;
using System;

public class ActionDelegate
{
  public virtual void Execute(System.Object obj)
  {

  }
}

public class ActionDelegateResponder<T> : ActionDelegate
{
  public Action<T> onChange;
  public ActionDelegateResponder(Action<T> action)
  {
    this.onChange = action;
  }

  public override void Execute(System.Object obj)
  {
    if (null != onChange)
    {
      // The cast fails at runtime if obj is not a T.
      onChange((T)obj);
    }
  }
}
