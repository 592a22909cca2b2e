/*
 * Keeps a scene-wide registry from numeric IDs to BehaviorTarget objects and tracks the lowest ID
 * believed free in index. Awake sets the static instance, so the static methods work only after it
 * has run. Add overwrites any target already stored under that ID. While isLoading is set, index
 * is not advanced, so Index may name a used ID until CalcIndex runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TargetManager : MonoBehaviour
{
    Dictionary<uint, BehaviorTarget> targetDictionary;

    static TargetManager instance;
    public static TargetManager Instance
    {
        get { return instance; }
    }
    [SerializeField]
    uint index;
    public static uint Index
    {
        get { return instance.index; }
    }
    public bool isLoading;
    private void Awake()
    {
        targetDictionary = new Dictionary<uint, BehaviorTarget>();
        instance = this;
        index = 0;
    }

    /// <summary>
    /// Example: with IDs 0 to 2 taken, Remove(1) sets index to 1; Add with ID 1 then makes
    /// CalcIndex step past 1 and 2 and stop at 3.
    /// </summary>
    public void CalcIndex()
    {
        while (targetDictionary.ContainsKey(index))
        {
            index++;
        }
    }


    public static void Add(BehaviorTarget target, uint specifiedIndex)
    {
        instance.targetDictionary[specifiedIndex] = target;
        target.targetID = specifiedIndex;

        if(!instance.isLoading)
        {
            instance.CalcIndex();
        }
    }

    public static void Remove(uint targetID)
    {
        instance.targetDictionary.Remove(targetID);
        if(targetID < instance.index)
        {
            instance.index = targetID;
        }
    }

    public static BehaviorTarget Get(uint index)
    {
        BehaviorTarget target;
        if(instance.targetDictionary.TryGetValue(index, out target))
        {
            return target;
        }
        return null;
    }

}
