/*
 * Loads treasure slot data from storage and, if none is saved, creates one slot per
 * TreasureSetting.maxTreasureCount. Changes persist only after SaveData.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class PlayerTreasureData : IJsonData<PlayerTreasureData>
{
    public TreasureDataParam treasureDataParam;

    public PlayerTreasureData()
    {
        string data = InitData(nameof(PlayerTreasureData), isBinary: true);
        treasureDataParam = JsonConvert.DeserializeObject<TreasureDataParam>(data);
        InitData();
    }

    private void InitData()
    {
        List<TreasureDataInfo> list = treasureDataParam.treasureDataParams;
        // Only an empty list is filled. With a maximum of 4, slots 0 to 3 are created, and a saved
        // list is never resized.
        if (list.Count == 0)
        {
            for (int i = 0; i < TreasureSetting.Instance.maxTreasureCount; i++)
            {
                list.Add(new TreasureDataInfo() { index = i });
            }
        }
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(treasureDataParam));
    }

}
