using UnityEngine;

/// <summary>
/// Shared value holders kept as assets, so several objects can reference one value.
/// </summary>
public class ScriptableBool : ScriptableObject
{
    public bool value;
}

public class ScriptableFloat : MonoBehaviour
{
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}

public class ScriptableProperty : ScriptableObject
{
    /// <summary>
    /// Holds any boxed value; callers must cast it back to the expected type.
    /// </summary>
    public System.Object value;
}

public class ScriptableString : MonoBehaviour
{
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}
