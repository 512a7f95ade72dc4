/// <summary>
/// Loads and saves OfflineRewardDataParam as JSON through IJsonData under its own class name; the
/// data class has no members yet, so it stores an empty object.
/// </summary>
public class PlayerOfflineRewardData : IJsonData<PlayerOfflineRewardData>
{
    public OfflineRewardDataParam offlineRewardDataParam;
    public PlayerOfflineRewardData()
    {
        string data = InitData(nameof(PlayerOfflineRewardData), isBinary: true);
        offlineRewardDataParam = Newtonsoft.Json.JsonConvert.DeserializeObject<OfflineRewardDataParam>(data);
    }
    public void SaveData()
    {
        SaveData(Newtonsoft.Json.JsonConvert.SerializeObject(offlineRewardDataParam));
    }
}

public class OfflineRewardDataParam
{

}
