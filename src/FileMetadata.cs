using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FileMetadata {
	public FileMetadata(string name) { }
	public string name;
}
