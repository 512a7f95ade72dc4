/// <summary>
/// 道具表：行 id 为 (int)PropType，给出道具的显示名与图标名。
/// </summary>
public class PropTypeData : ICSVData<PropTypeData>
{
    /// <summary>
    /// The table is loaded in the constructor, so the name and icon lookups work right after
    /// creation.
    /// </summary>
    public PropTypeData()
    {
        InitData("PropTypeData");
    }

    public string GetName(int id)
    {
        return GetString("Name", id);
    }

    public string GetIconName(int id)
    {
        return GetString("IconName", id);
    }
}
