/*
 * Caches the ItemAgent from the same GameObject in a public field during Awake.
 */
using UnityEngine;

public class BehaviorDebug : MonoBehaviour
{
    public ItemAgent agent;

    void Awake()
    {
        agent = GetComponent<ItemAgent>();
    }
}
