/*
 * Component that only holds a MeshRenderer reference for other code to use.
 */
using UnityEngine;

public class LogicPlane : MonoBehaviour
{
    public MeshRenderer meshRenderer;
}
