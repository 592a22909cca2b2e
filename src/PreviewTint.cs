/*
 * Sets the shared material on this object's MeshRenderer, if it has one.
 */
using UnityEngine;

public class PreviewTint : MonoBehaviour {
    public void SetSharedMaterial(Material m)
    {
        MeshRenderer rend = GetComponent<MeshRenderer>();
        if(null != rend)
        {
            rend.sharedMaterial = m;
        }
    }
}
