/*
 * Every frame, writes the linked conveyor's move state, path state and direction, plus its first
 * log entry, onto two text meshes. It then turns the text so its forward points away from the game
 * camera, which keeps it readable.
 */
using UnityEngine;

public class AgentDebug : MonoBehaviour
{
  public TextMesh textMesh;
  public TextMesh subMesh;
  public ItemConveyor conveyor;

  /// <summary>
  /// Load must be called before the first Update, because Update reads conveyor without a null
  /// check.
  /// </summary>
  public void Load(ItemConveyor conveyorToLoad)
  {
    this.conveyor = conveyorToLoad;
  }

  public void Update()
  {
    textMesh.text = this.conveyor.moveState + "-" + this.conveyor.pathState + "(" + conveyor.moveDir + ")";
    if (conveyor.dataLog.dataLog.Count == 0)
    {
      subMesh.text = string.Empty;
    }
    else
    {
      subMesh.text = conveyor.dataLog.dataLog[0];
    }

    Vector3 camView = CameraManager.Instance.gameCamera.transform.position - transform.position;
    transform.LookAt(transform.position - camView);
  }
}
