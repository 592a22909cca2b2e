/*
 * An empty MonoBehaviour with no fields or methods, for attaching to GameObjects.
 */
using UnityEngine;

public class ActionButton : MonoBehaviour {

}
