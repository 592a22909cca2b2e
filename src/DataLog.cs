/*
 * Keeps a newest-first list of strings capped at 100 entries and can echo entries to the Unity
 * console; the Conditional attribute strips calls to Log outside editor builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class DataLog : MonoBehaviour
{
	public bool printAll;
	public List<string> dataLog;

	private void Awake()
	{
		dataLog = new List<string>();
	}

	public void Clear()
	{
		dataLog.Clear();
	}

	[Conditional("UNITY_EDITOR")]
	public void Log(string s)
	{

	}

	[Conditional("UNITY_EDITOR")]
	public void Log(string s, bool print)
	{		
		dataLog.Insert(0, s);
		if (dataLog.Count > 100) {
			dataLog.RemoveRange(100, dataLog.Count - 100);
		}
		if (print || printAll) {
			UnityEngine.Debug.Log(this + ":" + s);
		}
	}

}
