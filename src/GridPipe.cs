/*
 * A MultiPath subtype with an empty constructor and no members of its own.
 */
using UnityEngine;

public class GridPipe : MultiPath
{
    public GridPipe()
    {
    }
}
