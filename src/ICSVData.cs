using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Base of the read-only data tables. InitData(table) reads Resources "Data/" + table as CSV text:
/// the first row names the columns, the first column is the row key, cells are split on ',' (no
/// quoted cells) and trimmed. Empty lines are skipped.
///
/// What a table class uses:
///   GetProperty(column, row)        the cell text (public; throws KeyNotFoundException when absent)
///   Rows                            the row keys, in file order
///   HasRow(row)                     whether a row key exists
///   GetString/GetInt/GetFloat(column, row)
///                                   the cell as string/int/float; an empty cell is 0 for int/float
///   GetIntArray(column, row)        a list cell split on '|' or ';' ("3|5|8"); empty cell = empty array
/// Every row argument is an object turned into its key with ToString(), so an int id, a string or an
/// enum (its name) all work: GetInt("Level", 3), GetString("Name", PropType.Coin).
/// </summary>
public class ICSVData<T> : SingletonBase<T> where T : class, new()
{
    private Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// The row keys (first column) in file order.
    /// </summary>
    protected List<string> Rows = new List<string>();

    public void InitData(string tableName)
    {
        table.Clear();
        Rows.Clear();
        string text = Resources.Load<TextAsset>("Data/" + tableName).text;
        string[] lines = text.TrimStart('\uFEFF').Split('\n');
        string[] columns = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0)
            {
                continue;
            }
            string[] cells = line.Split(',');
            if (columns == null)
            {
                columns = cells;
                continue;
            }
            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int j = 0; j < columns.Length && j < cells.Length; j++)
            {
                row[columns[j].Trim()] = cells[j].Trim();
            }
            string key = cells[0].Trim();
            table[key] = row;
            Rows.Add(key);
        }
    }

    /// <summary>
    /// The text of the cell in this column and row.
    /// </summary>
    public string GetProperty(string column, string row)
    {
        return table[row][column];
    }

    protected bool HasRow(object row)
    {
        return table.ContainsKey(row.ToString());
    }

    protected string GetString(string column, object row)
    {
        return GetProperty(column, row.ToString());
    }

    protected int GetInt(string column, object row)
    {
        string cell = GetString(column, row);
        return cell.Length == 0 ? 0 : int.Parse(cell, CultureInfo.InvariantCulture);
    }

    protected float GetFloat(string column, object row)
    {
        string cell = GetString(column, row);
        return cell.Length == 0 ? 0f : float.Parse(cell, CultureInfo.InvariantCulture);
    }

    protected int[] GetIntArray(string column, object row)
    {
        string cell = GetString(column, row);
        if (cell.Length == 0)
        {
            return new int[0];
        }
        string[] parts = cell.Split('|', ';');
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
        }
        return values;
    }
}
