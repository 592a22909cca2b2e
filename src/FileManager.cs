/*
 * Collects each .xml file directly inside Unity's persistent data folder, wraps its name without
 * the extension in a FileMetadata, and returns the list sorted by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class FileManager : MonoBehaviour
{
	
	public static List<FileMetadata> FileNames()
    {
        List<FileMetadata> files = new List<FileMetadata>();

        string path = Application.persistentDataPath;

        Debug.Log("Persistent path: " + path);

        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] info = dir.GetFiles("*.xml");
        foreach(FileInfo f in info)
        {
            files.Add(new FileMetadata(Path.GetFileNameWithoutExtension(f.Name)));
        }

        return (from x in files orderby x.name select x).ToList();

    }
}
