/// <summary>
/// 飞机表。id 从 1 起：MaxClip 块碎片合成，最高 MaxLevel 级，升到 n+1 级花费 Cost×(n+1) 宝石；
/// PropType 列出加时的道具（'|' 分隔），加时 PropValue + 等级×PropUp 秒；与 WingId 的翅膀同时装备时
/// 积分倍率加 LinkEffectValue（LinkEffect 中的 "N"）；UnLockCity/UnLockCount 为获得条件的城市序号与升级次数。
/// </summary>
public class EquipPlaneData : ICSVData<EquipPlaneData>
{
    public EquipPlaneData()
    {
        InitData("EquipPlaneData");
    }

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

    /// <summary>
    /// ParticlePool 中的模型预制体名。
    /// </summary>
    public string GetPrefabName(int planeId)
    {
        return GetString("PrefabName", planeId);
    }

    public int GetMaxClip(int planeId)
    {
        return GetInt("MaxClip", planeId);
    }

    public int GetMaxLevel(int index)
    {
        return GetInt("MaxLevel", index);
    }

    /// <summary>
    /// Cost is the per-level unit. Going from level n to n+1 costs Cost times (n+1) gems, so Cost
    /// 50 at level 2 costs 150.
    /// </summary>
    public int GetCost(int index)
    {
        return GetInt("Cost", index);
    }

    public string[] GetPropTypeArr(int planeId)
    {
        // Splits on '|' with no trimming, so a cell like A|B gives two names and any spaces around
        // them are kept.
        return GetString("PropType", planeId).Split('|');
    }

    public int GetPropValue(int planeId)
    {
        return GetInt("PropValue", planeId);
    }

    /// <summary>
    /// Extra duration in seconds is PropValue plus level times PropUp; PropValue 2 and PropUp 1 at
    /// level 3 give 5.
    /// </summary>
    public int GetPropUp(int planeId)
    {
        return GetInt("PropUp", planeId);
    }

    /// <summary>
    /// Id of the partner wing; the link bonus applies only when both are equipped.
    /// </summary>
    public int GetWingId(int planeId)
    {
        return GetInt("WingId", planeId);
    }

    public string GetLinkEffect(int index)
    {
        return GetString("LinkEffect", index);
    }

    /// <summary>
    /// The numeric value that fills the N placeholder in the LinkEffect text.
    /// </summary>
    public int GetLinkEffectValue(int planeId)
    {
        return GetInt("LinkEffectValue", planeId);
    }

    public int GetUnLockCity(int id)
    {
        return GetInt("UnLockCity", id);
    }

    public int GetUnLockCount(int id)
    {
        return GetInt("UnLockCount", id);
    }
}
