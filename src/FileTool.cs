using System.IO;
using UnityEngine;

/// <summary>
/// Plain text files under Application.persistentDataPath.
/// </summary>
public static class FileTool
{
    /// <summary>
    /// The file's text, or null when there is no such file.
    /// </summary>
    public static string ReadFile(string fileName)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    /// <summary>
    /// Creates the file, or replaces its text.
    /// </summary>
    public static void createORwriteFile(string fileName, string data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), data);
    }
}
