using System.IO;
using UnityEngine;

/// <summary>
/// Base of the player save singletons: one JSON text file per save under
/// Application.persistentDataPath. isBinary only chooses the extension (.bytes or .json); the text
/// is stored as it is.
/// </summary>
public class IJsonData<T> : SingletonBase<T> where T : class, new()
{
    private string filePath;

    /// <summary>
    /// Remembers where this save lives and returns its JSON text. A save that was never written
    /// reads as "{}", so the caller's DeserializeObject gives a fresh param object with its defaults.
    /// </summary>
    public string InitData(string name, bool isBinary)
    {
        filePath = Path.Combine(Application.persistentDataPath, name + (isBinary ? ".bytes" : ".json"));
        if (!File.Exists(filePath))
        {
            return "{}";
        }
        return File.ReadAllText(filePath);
    }

    /// <summary>
    /// Whether the save has a file yet: SaveData has written it, in this start or an earlier one.
    /// </summary>
    public bool IsSaved()
    {
        return File.Exists(filePath);
    }

    /// <summary>
    /// Writes the JSON text to the file InitData named.
    /// </summary>
    public void SaveData(string json)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        File.WriteAllText(filePath, json);
    }
}
