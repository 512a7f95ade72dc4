using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 装备碎片表。行 id 为碎片的 (int)PropType（飞机碎片 5..16，翅膀碎片 17..25）；EquipId 为所属飞机或翅膀，
/// Index 为装备 id 接碎片序号（"31" 是 3 号装备的第 1 块）；CanDraw 为 1 的碎片可以随机抽到。
/// </summary>
public class EquipClipData : ICSVData<EquipClipData>
{
    public EquipClipData()
    {
        InitData("EquipClipData");
    }

    /// <summary>
    /// 可抽取的碎片 id（文本），每次返回新的列表，调用方会从中删除已拥有的碎片。
    /// </summary>
    public List<string> CanDrawIds()
    {
        return Rows.Where(id => GetInt("CanDraw", id) == 1).ToList();
    }

    public int GetEquipId(int clipId)
    {
        return GetInt("EquipId", clipId);
    }

    public string GetIndex(int clipId)
    {
        return GetString("Index", clipId);
    }
}
