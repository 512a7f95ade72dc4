using System;
using System.Globalization;

/// <summary>
/// Conversions of config text.
/// </summary>
public static class ConvertTool
{
    /// <summary>
    /// Splits str on separator and converts each part to T, e.g. "3|5" with '|' gives [3, 5] for
    /// int. A part that is not a T throws FormatException.
    /// </summary>
    public static T[] StringToAnyTypeArray<T>(string str, char separator)
    {
        string[] parts = str.Split(separator);
        T[] result = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = (T)Convert.ChangeType(parts[i].Trim(), typeof(T), CultureInfo.InvariantCulture);
        }
        return result;
    }
}
