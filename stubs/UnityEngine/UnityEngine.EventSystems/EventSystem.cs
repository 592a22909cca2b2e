using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public bool IsPointerOverGameObject(int pointerId) { return default; }
		public bool IsPointerOverGameObject() { return default; }
		public static EventSystem current { get; set; }
	}
}
