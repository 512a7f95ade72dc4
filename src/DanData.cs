/*
 * Rank table lookups; GetDanIndex maps a score to the highest rank it reaches.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 段位表。id 为段位（1..6），Score 为达到该段位的最低积分。
/// </summary>
public class DanData : ICSVData<DanData>
{
    public DanData()
    {
        InitData("DanData");
    }

    public List<int> GetIDList()
    {
        // Parses each row key as an int, so a non-numeric key throws.
        return Rows.Select(int.Parse).ToList();
    }

    /// <summary>
    /// 积分所在的段位：Score 不超过积分的最高段位。
    /// </summary>
    public int GetDanIndex(int score)
    {
        // Starts at rank 1 so a score below every threshold still gets rank 1. The loop keeps the
        // last id whose threshold is met, so Score must rise with id. For example, thresholds 0,
        // 100 and 300 with score 150 give rank 2.
        int index = 1;
        foreach (int id in GetIDList())
        {
            if (score >= GetScore(id))
            {
                index = id;
            }
        }
        return index;
    }

    public int GetScore(int index)
    {
        return GetInt("Score", index);
    }

    public string GetName(int index)
    {
        return GetString("Name", index);
    }

    public string GetSpriteName(int index)
    {
        return GetString("SpriteName", index);
    }
}
