using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldspaceAlert : MonoBehaviour {
	public virtual void UpdateDisplay() { }
	public void UpdateVisibility() { }
	public float alpha;
	public UnityEngine.Vector3 followOffset;
}
