/*
 * Describes one spot on a building where items enter or leave. Local offset and facing are stored
 * at construction, and CalcWorldPos turns them into world values from the building's origin and
 * facing. RecalcNavLink then looks up the nav node at that world position. Provides and Accepts
 * read the access type, ItemTargetList reads the parent building's active recipe, and
 * IsAccessOccupied checks the linked node. CalcWorldPos must run before RecalcNavLink, because the
 * lookup uses worldPosition.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

[Serializable]
public struct ItemTargetPair
{
  public ItemType itemType;
  public SlotType accessType;

  public ItemTargetPair(ItemType itemType, SlotType accessType)
  {
    this.itemType = itemType;
    this.accessType = accessType;
  }
}

public class AccessPoint
{
  public Building parentBuilding;
  public GridPos offset; // local position
  public GridPos worldPosition; // world position
  public int localFacingDir;
  public int worldFacingDir;
  public int index;
  public Vector3 worldVector;

  public bool isMerchant;
  // nav
  public bool isNavigable;
  public NavData accessNode;

  public AccessType accessType;

  // for debug
  public AccessPointIndicator indicator;

  // for interface
  public PreviewTile previewTile;


#region constructors
  public AccessPoint()
  {

  }
  /// <summary>
  /// The offset's y is set to 0, so offsetY becomes the grid z coordinate.
  /// </summary>
  public AccessPoint(AccessType accessType, ItemType item, int facingDir, int offsetX, int offsetY)
  {
    localFacingDir = facingDir;
    offset = new GridPos(offsetX, 0, offsetY);
    this.accessType = accessType;
  }

  /// <summary>
  /// Builds a point with type InOut, so both Provides and Accepts return true.
  /// </summary>
  public static AccessPoint StorageAccess(int facingDir, int offsetX, int offsetY)
  {
    AccessPoint ap = new AccessPoint {
      localFacingDir = facingDir,
      offset = new GridPos(offsetX, 0, offsetY),
      accessType = AccessType.InOut
    };
 
    return ap;
  }
#endregion // constructors

  public void CalcWorldPos(GridPos origin, int parentFacingDir)
  {
    // The local offset is rotated by the building's facing before it is added to the origin, so
    // the same offset lands on a different world cell for each facing.
    worldPosition = origin.Offset(offset.Rotated(parentFacingDir));
    worldVector = worldPosition.WorldVector;
    // worldFacingDir combines the local facing with the building's facing; IsAccessOccupied and
    // IconRotation read this combined value.
    worldFacingDir = GridData.Rotate(localFacingDir, parentFacingDir);
  }

  public bool Provides()
  {
    return (this.accessType == AccessType.Out || this.accessType == AccessType.InOut);
  }

  public bool Accepts()
  {
    return (this.accessType == AccessType.In || this.accessType == AccessType.InOut);
  }

  public void RecalcNavLink()
  {
    accessNode = NavManager.Instance.AccessPointNode(worldPosition);
    // isNavigable tracks whether a node was found at worldPosition; while accessNode is null,
    // IsAccessOccupied returns false.
    isNavigable = (null != accessNode);

    // Update the indicator if one exists
    if (null != indicator)
    {
      indicator.RecalcNavLink();
    }
  }

  public override string ToString()
  {
    return string.Format("Access:"+this.parentBuilding+" at:"+this.worldPosition+" type:"+this.accessType+" node:"+this.accessNode+" nav:"+this.isNavigable);
  }

  /// <summary>
  /// Returns the recipe's unique inputs for In points and unique outputs for Out points. InOut
  /// points, and buildings with no active recipe, get null, so callers must check for it.
  /// </summary>
  public List<ItemType> ItemTargetList()
  {
    if (this.parentBuilding.activeRecipe != null)
    {
      if (accessType == AccessType.In)
      {
        return this.parentBuilding.activeRecipe.uniqueInputs;
      }
      else if (accessType == AccessType.Out)
      {
        return this.parentBuilding.activeRecipe.uniqueOutputs; 
      }
    }
    return null;
  }

  public PreviewTile AccessPreview()
  {
    PreviewTile preview = TileHighlightManager.Instance.GetPreviewTileUnpooled();
    preview.LoadAccessPoint(this);
    return preview;
  }

  public Quaternion IconRotation()
  {
    // The icon faces opposite to the point's world facing.
    int iconDirection = GridData.Inverse(worldFacingDir);
    return GridData.RotationForDir(iconDirection);
  }


  /// <summary>
  /// The point counts as occupied if its node is occupied, or if the node has sub-nodes and the
  /// sub-node indexed by worldFacingDir is occupied.
  /// </summary>
  public bool IsAccessOccupied()
  {
    NavData node = accessNode;
    if (null != node)
    {
      if (node.isOccupied)
      {
        return true;
      }
      else if (null != node.subNodes)
      {
        if (node.subNodes[worldFacingDir].isOccupied)
        {
          return true;
        }
      }
    }
    return false;
  }
}
