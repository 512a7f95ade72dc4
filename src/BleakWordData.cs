/// <summary>
/// 昵称屏蔽词表。
/// </summary>
public class BleakWordData : ICSVData<BleakWordData>
{
    public BleakWordData()
    {
        InitData("BleakWordData");
    }

    public static BleakWordData GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// 含有任一屏蔽词（不分大小写）即为非法。
    /// </summary>
    public bool IsIllegal(string nickName)
    {
        foreach (string row in Rows)
        {
            // This is an ordinal, case-insensitive substring match rather than a whole-word match,
            // so a listed word inside a longer name still flags it; the loop stops at the first
            // hit.
            if (nickName.IndexOf(GetString("Word", row), System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }
        return false;
    }
}
