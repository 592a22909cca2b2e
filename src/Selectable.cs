/*
 * Links a selectable child object to the GameObject it stands for; when the inspector leaves that
 * link empty, Awake fills it with the transform's direct parent.
 */
using UnityEngine;

public class Selectable : MonoBehaviour
{
    public GameObject parent;

    private void Awake()
    {
        // A parent assigned in the inspector is kept as is; only a null field falls back to the
        // hierarchy.
        if (null == parent)
        {
            if (null == transform.parent)
            {
                // A root object has nothing to fall back to, so the error is logged and parent
                // stays null.
                Debug.LogError("Found Selectable without parent: " + gameObject.name);
                return;
            }
            parent = (transform.parent.gameObject as GameObject);
        }
    }
}
