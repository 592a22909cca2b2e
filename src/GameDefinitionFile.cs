using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The structure definitions as one XML file. A missing file reads as an empty definition.
/// </summary>
public class GameDefinitionFile {
	public string test;
	public List<StructureDef> structureDefinitions;

	public static GameDefinitionFile ReadFromPath(string text) {
		if (!File.Exists(text)) {
			return new GameDefinitionFile { structureDefinitions = new List<StructureDef>() };
		}
		XmlSerializer serializer = new XmlSerializer(typeof(GameDefinitionFile));
		using (FileStream stream = File.OpenRead(text)) {
			return (GameDefinitionFile)serializer.Deserialize(stream);
		}
	}

	public void WriteToPath(string text) {
		XmlSerializer serializer = new XmlSerializer(typeof(GameDefinitionFile));
		using (FileStream stream = File.Create(text)) {
			serializer.Serialize(stream, this);
		}
	}
}
