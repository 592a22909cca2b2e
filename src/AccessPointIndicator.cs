/*
 * Debug marker for an access point. Link stores the point and records its position and node, and
 * RecalcNavLink, called from the point, turns the marker green and moves it onto the nav node when
 * the point is navigable, or red when it is not.
 */
using UnityEngine;

public class AccessPointIndicator : MonoBehaviour
{
  private AccessPoint parentAccessPoint;
  public MeshRenderer attachedRenderer;
  public GridPos debugPos;
  public NavData debugNode;

  public void Link(AccessPoint point)
  {
    parentAccessPoint = point;
    debugPos = point.worldPosition;
    debugNode = point.accessNode;
  }

  public void RecalcNavLink()
  {
    // Link must run first, because parentAccessPoint is only set there.
    if (parentAccessPoint.isNavigable)
    {
      attachedRenderer.material.color = Color.green;
      transform.position = parentAccessPoint.accessNode.transform.position;
      debugNode = parentAccessPoint.accessNode;
    }
    else
    {
      attachedRenderer.material.color = Color.red;
      debugNode = null;
    }
  }
}
