using System;
using System.IO;

/// <summary>
/// A save file as the file list shows it: its name without the extension and when it was last
/// written.
/// </summary>
public class FileMetadata {
	public string name;
	public DateTime date;

	public FileMetadata(string name) {
		this.name = name;
		date = File.GetLastWriteTime(GameSaveFile.PathForName(name));
	}
}
