/*
 * Empty marker; [SelectionBase] makes Scene view clicks on children select this object.
 */
using UnityEngine;

[SelectionBase]
public class ItemTargetTrigger : MonoBehaviour {
}
