/*
 * Loads the AINameData table, and GetRandomNickName returns the NickName cell of a uniformly
 * random row.
 */
using UnityEngine;

/// <summary>
/// 跑马灯中的虚拟用户昵称表。
/// </summary>
public class AINameData : ICSVData<AINameData>
{
    public AINameData()
    {
        InitData("AINameData");
    }

    public string GetRandomNickName()
    {
        return GetString("NickName", Rows[Random.Range(0, Rows.Count)]);
    }
}
