/// <summary>
/// 翅膀表。id 从 1 起，各列与 EquipPlaneData 相同；PlaneId 为与之羁绊的飞机（'|' 分隔，一到两个）。
/// </summary>
public class EquipWingData : ICSVData<EquipWingData>
{
    public EquipWingData()
    {
        InitData("EquipWingData");
    }

    /// <summary>
    /// Row count, which equals the highest wing id when ids run without gaps from 1.
    /// </summary>
    public int GetDataRow()
    {
        return Rows.Count;
    }

    public string GetName(int index)
    {
        return GetString("Name", index);
    }

    public string GetNameImg(int index)
    {
        return GetString("NameImg", index);
    }

    public string GetImg(int index)
    {
        return GetString("Img", index);
    }

    public string GetDesc(int index)
    {
        return GetString("Desc", index);
    }

    public int GetMaxClip(int equipID)
    {
        return GetInt("MaxClip", equipID);
    }

    public int GetMaxLevel(int index)
    {
        return GetInt("MaxLevel", index);
    }

    /// <summary>
    /// Per-level gem cost unit, applied the same way as the plane table's Cost.
    /// </summary>
    public int GetCost(int index)
    {
        return GetInt("Cost", index);
    }

    /// <summary>
    /// Same '|' split as the plane table, with no trimming and no removal of empty entries.
    /// </summary>
    public string[] GetPropTypeArr(int wingId)
    {
        return GetString("PropType", wingId).Split('|');
    }

    public int GetPropValue(int wingId)
    {
        return GetInt("PropValue", wingId);
    }

    /// <summary>
    /// Seconds added per level on top of PropValue.
    /// </summary>
    public int GetPropUp(int wingId)
    {
        return GetInt("PropUp", wingId);
    }

    /// <summary>
    /// Linked plane ids parsed as ints; there are one or two entries, each matching a plane row id.
    /// </summary>
    public int[] GetPlaneId(int index)
    {
        return GetIntArray("PlaneId", index);
    }

    /// <summary>
    /// The unlock city is a one-based city number, paired with the required upgrade count.
    /// </summary>
    public int GetUnLockCity(int id)
    {
        return GetInt("UnLockCity", id);
    }

    public int GetUnLockCount(int id)
    {
        return GetInt("UnLockCount", id);
    }
}
