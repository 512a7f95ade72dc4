/// <summary>
/// 翅膀特效表。行 id 从 1 起：在角色模型的 BoneName 骨骼下挂 ParticlePool 的 EffectPrefabName 特效，
/// 装备 WingId 号翅膀时显示。
/// </summary>
public class WingEffectData : ICSVData<WingEffectData>
{
    public WingEffectData()
    {
        InitData("WingEffectData");
    }

    public int GetDataRow()
    {
        return Rows.Count;
    }

    public int GetWingId(int i)
    {
        return GetInt("WingId", i);
    }

    public string GetBoneName(int i)
    {
        return GetString("BoneName", i);
    }

    public string GetEffectPrefabName(int i)
    {
        return GetString("EffectPrefabName", i);
    }
}
