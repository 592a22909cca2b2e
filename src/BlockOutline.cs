/*
 * Marks a prefab's selection root and holds its icon renderer.
 */
using UnityEngine;

[SelectionBase]
public class BlockOutline : MonoBehaviour {
    public MeshRenderer iconRenderer;
}
