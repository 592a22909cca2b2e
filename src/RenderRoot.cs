/*
 * Component carrying a single excludeSelf flag, default false, and no behaviour.
 */
using UnityEngine;

public class RenderRoot : MonoBehaviour {

	public bool excludeSelf = false;

}
