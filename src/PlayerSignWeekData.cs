/*
 * Loads and saves SignWeekDataParam as JSON through IJsonData under its class name; the sign logic
 * itself lives in SignWeekDataParam.
 */
using Newtonsoft.Json;
using UnityEngine;

public class PlayerSignWeekData : IJsonData<PlayerSignWeekData>
{
    public SignWeekDataParam signWeekDataParam;
    public PlayerSignWeekData()
    {
        string data = InitData(nameof(PlayerSignWeekData), isBinary: true);
        signWeekDataParam = JsonConvert.DeserializeObject<SignWeekDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(signWeekDataParam));
    }
}
