using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PathEvaluation {
	public PathEvaluation(AutoPathType pathType, int placeDir, bool isValid) { }
	public bool isValid;
	public AutoPathType pathType;
	public int placeDir;
}
