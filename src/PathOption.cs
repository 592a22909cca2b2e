/*
 * Pairs a PathType ranking with a facing direction and a validity flag; Invalid is -1, so the
 * remaining values start at 0.
 */
using UnityEngine;
using System;

public enum PathType {
	Invalid = -1,
	Preferred,
	SuboptimalForceful,
	Dead,
	Weak
}

[System.Serializable]
public class PathOption {

	public PathType pathType;
	public int facingDir;
	public bool isValid;

	public PathOption (PathType pathType, int facingDir, bool isValid) {
		this.pathType = pathType;
		this.facingDir = facingDir;
		this.isValid = isValid;
	}
}
