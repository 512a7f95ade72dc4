using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Free toy lottery: draws in hand and the pieces collected toward each toy.
/// </summary>
public class PlayerFreeToyData : IJsonData<PlayerFreeToyData>
{
    public FreeToyDataParam freeToyData;

    public PlayerFreeToyData()
    {
        string data = InitData(nameof(PlayerFreeToyData), isBinary: true);
        freeToyData = JsonConvert.DeserializeObject<FreeToyDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(freeToyData));
    }

    /// <summary>
    /// Draws the player can still spin.
    /// </summary>
    public int DrawCount
    {
        get { return freeToyData.drawCount; }
        set { freeToyData.drawCount = value; }
    }

    /// <summary>
    /// Spins made so far (analytics counter).
    /// </summary>
    public int WheelPlay_Accumulate
    {
        get { return freeToyData.wheelPlay_Accumulate; }
        set { freeToyData.wheelPlay_Accumulate = value; }
    }

    public int GetToyProgressCount(FreeToyType type)
    {
        int count;
        freeToyData.toyProgressDic.TryGetValue(type, out count);
        return count;
    }

    public void AddToyProgressCount(FreeToyType freeToyType, int count)
    {
        freeToyData.toyProgressDic[freeToyType] = GetToyProgressCount(freeToyType) + count;
    }

    /// <summary>
    /// Spends the pieces of a toy that was exchanged.
    /// </summary>
    public void ReduceToyPregressCount(FreeToyType type, int needCount)
    {
        freeToyData.toyProgressDic[type] = GetToyProgressCount(type) - needCount;
    }
}

public class FreeToyDataParam
{
    public int drawCount;
    public int wheelPlay_Accumulate;
    public Dictionary<FreeToyType, int> toyProgressDic = new Dictionary<FreeToyType, int>();
}
