/*
 * Holds a rail path's type and search parent. SetFacing fills the runtime-only owner, entry and
 * exit directions, and also renames the GameObject.
 */
using UnityEngine;

public class RailPath : MonoBehaviour {
    
    public AutoPathType railPathType;
    public RailPath searchParent;
    [System.NonSerialized]
    public Rail parentRail;
    [System.NonSerialized]
    public int facingDirection;
    [System.NonSerialized]
    public int outletDir;

    public void SetFacing(Rail parentRail, int faceDir)
    {
        this.parentRail = parentRail;
        this.facingDirection = faceDir;
        // Corner paths exit at GridData.Rotate of the facing direction, and all other types at its
        // GridData.Inverse.
        if (railPathType == AutoPathType.Corner)
            outletDir = GridData.Rotate(faceDir);
        else
            outletDir = GridData.Inverse(faceDir);
        name = "Rail Path " + parentRail.gameObject.name + " " + faceDir + "-" + outletDir;
    }

    public override string ToString()
    {
        // SetFacing must run first, because parentRail is dereferenced here.
        return "Path " + parentRail.ToString() + " " + facingDirection + "-" + outletDir;
    }
}
