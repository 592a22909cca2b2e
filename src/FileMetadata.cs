/// <summary>
/// A save file as the file list shows it: its name without the extension.
/// </summary>
public class FileMetadata {
	public string name;

	public FileMetadata(string name) {
		this.name = name;
	}
}
