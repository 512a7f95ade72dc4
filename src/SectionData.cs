/// <summary>
/// 路段表：每行一个路段（行号 1..N），起止场景、速度阶段、有无传送门和检查点、路段 id 与内容。内容为 Section.ExplainContentStr 的格式，列出路段的道具群组（ItemGroupGO:id）和道路群组（RoadGroup:id）。Type 不为空的行不参与生成。
/// </summary>
public class SectionData : ICSVData<SectionData>
{
    public SectionData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/SectionData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("SectionData");
    }

    /// <summary>
    /// Number of section rows in the loaded table.
    /// </summary>
    public int GetDataRow()
    {
        return Rows.Count;
    }

    public string GetTypeStr(int i)
    {
        return GetString("Type", i);
    }

    /// <summary>
    /// Scene and speed columns come back as raw strings; turning them into enum values is left to
    /// the caller.
    /// </summary>
    public string GetStartSceneType(int i)
    {
        return GetString("StartSceneType", i);
    }

    public string GetEndSceneType(int i)
    {
        return GetString("EndSceneType", i);
    }

    public string GetSpeedType(int i)
    {
        return GetString("SpeedType", i);
    }

    /// <summary>
    /// Only the value 1 counts as true; 0 or any other number gives false.
    /// </summary>
    public bool GetHasTurnDoor(int i)
    {
        return GetInt("HasTurnDoor", i) == 1;
    }

    /// <summary>
    /// Same rule as HasTurnDoor: true only for 1.
    /// </summary>
    public bool GetHasCheckPoint(int i)
    {
        return GetInt("HasCheckPoint", i) == 1;
    }

    public int GetItemId(int i)
    {
        return GetInt("ItemId", i);
    }

    public string GetContent(int id)
    {
        return GetString("Content", id);
    }
}
