/*
 * Wraps a value of type T and calls an optional delegate whenever ChangeValue or SetFromObject
 * sets it; InitializeValue and TryInitEnumFromProperty set it silently.
 */
using System;
using UnityEngine;

public class PropertyItem<T>
{
    public delegate void OnChanged();
    public OnChanged onChangedDelegate;

    public PropertyItem()
    {
    }
    public PropertyItem(OnChanged changeDelegate)
    {
        onChangedDelegate = changeDelegate;
    }

    private T _value;
    public T value
    {
        get { return _value; }
    }

    public void ChangeValue(T nextValue)
    {
        _value = nextValue;
        if(onChangedDelegate != null)
        {
            onChangedDelegate();
        }
    }

    public void InitializeValue(T initialValue)
    {
        _value = initialValue;
    }

    public void TryInitEnumFromProperty(string propertyString)
    {
        if (propertyString == null) { return; }

        // IsDefined matches the exact enum name, so unknown text leaves the value unchanged; it
        // throws if T is not an enum.
        if (Enum.IsDefined(typeof(T), propertyString))
        {
            _value = (T)Enum.Parse(typeof(T), propertyString);
        }
    }

    public void SetFromObject(object obj)
    {
        Debug.Log("Prop item set from "+obj);
        ChangeValue((T)obj);
    }
}
