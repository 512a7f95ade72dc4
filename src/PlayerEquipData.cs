using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Planes and wings: the clips collected for each, its level (-1 until its clips are combined),
/// the equipped ids and the ids selected on the equip page. Ids are 1-based; 0 means none.
/// </summary>
public class PlayerEquipData : IJsonData<PlayerEquipData>
{
    public PlayerEquipDataParam equipData;

    public Action<int> PlaneClipChange;
    public Action<int> WingClipChange;
    public Action<int> PlaneLevelChange;
    public Action<int> WingLevelChange;
    public Action<int> SelectPlaneIdChange;
    public Action<int> SelectWingIdChange;

    private int selectPlaneId;
    private int selectWingId;

    public PlayerEquipData()
    {
        string data = InitData(nameof(PlayerEquipData), isBinary: true);
        equipData = JsonConvert.DeserializeObject<PlayerEquipDataParam>(data);
        InitData(equipData.planeList, EquipPlaneData.Instance.GetDataRow());
        InitData(equipData.wingList, EquipWingData.Instance.GetDataRow());
    }

    /// <summary>
    /// Adds an empty entry for every configured plane or wing the save does not hold yet.
    /// </summary>
    private void InitData(List<MachineInfo> list, int count)
    {
        while (list.Count < count)
        {
            list.Add(new MachineInfo());
        }
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(equipData));
    }

    #region 装备与选择

    /// <summary>
    /// The equipped plane.
    /// </summary>
    public int PlaneId
    {
        get { return equipData.planeId; }
        set { equipData.planeId = value; }
    }

    /// <summary>
    /// The equipped wing.
    /// </summary>
    public int WingId
    {
        get { return equipData.wingId; }
        set { equipData.wingId = value; }
    }

    /// <summary>
    /// The plane shown on the equip page (not saved).
    /// </summary>
    public int SelectPlaneId
    {
        get
        {
            return selectPlaneId;
        }
        set
        {
            selectPlaneId = value;
            SelectPlaneIdChange?.Invoke(value);
        }
    }

    public int SelectWingId
    {
        get
        {
            return selectWingId;
        }
        set
        {
            selectWingId = value;
            SelectWingIdChange?.Invoke(value);
        }
    }

    #endregion

    #region 飞机

    public int GetPlaneLevel(int planeId)
    {
        return equipData.planeList[planeId - 1].level;
    }

    public List<int> GetPlaneClipList(int planeId)
    {
        return equipData.planeList[planeId - 1].clipList;
    }

    /// <summary>
    /// Adds clip number clipIndex (1-based) of the plane; a clip already owned is not added again.
    /// </summary>
    public void AddPlaneClip(int planeId, int clipIndex)
    {
        List<int> clipList = GetPlaneClipList(planeId);
        if (!clipList.Contains(clipIndex))
        {
            clipList.Add(clipIndex);
        }
        PlaneClipChange?.Invoke(planeId);
    }

    /// <summary>
    /// From -1, one level combines the plane (level 0).
    /// </summary>
    public void AddPlaneLevel(int index, int value)
    {
        equipData.planeList[index - 1].level += value;
        PlaneLevelChange?.Invoke(index);
    }

    public bool UnLockPlane(int value)
    {
        return GetPlaneLevel(value) > -1;
    }

    public int GetTotalPlaneLevel()
    {
        return GetTotalLevel(equipData.planeList);
    }

    #endregion

    #region 翅膀

    public int GetWingLevel(int wingId)
    {
        return equipData.wingList[wingId - 1].level;
    }

    public List<int> GetWingClipList(int wingId)
    {
        return equipData.wingList[wingId - 1].clipList;
    }

    public void AddWingClip(int wingId, int clipIndex)
    {
        List<int> clipList = GetWingClipList(wingId);
        if (!clipList.Contains(clipIndex))
        {
            clipList.Add(clipIndex);
        }
        WingClipChange?.Invoke(wingId);
    }

    public void AddWingLevel(int index, int value)
    {
        equipData.wingList[index - 1].level += value;
        WingLevelChange?.Invoke(index);
    }

    public bool UnLockWing(int value)
    {
        return GetWingLevel(value) > -1;
    }

    public int GetTotalWingLevel()
    {
        return GetTotalLevel(equipData.wingList);
    }

    #endregion

    /// <summary>
    /// Levels of the combined planes and wings.
    /// </summary>
    public int GetTotalEquipLevel()
    {
        return GetTotalPlaneLevel() + GetTotalWingLevel();
    }

    private int GetTotalLevel(List<MachineInfo> list)
    {
        int total = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].level > 0)
            {
                total += list[i].level;
            }
        }
        return total;
    }

    /// <summary>
    /// Whether some plane or wing still lacks a clip, so a random clip can still be drawn.
    /// </summary>
    public bool HasClipUnLock()
    {
        for (int i = 0; i < equipData.planeList.Count; i++)
        {
            if (equipData.planeList[i].clipList.Count < EquipPlaneData.Instance.GetMaxClip(i + 1))
            {
                return true;
            }
        }
        for (int i = 0; i < equipData.wingList.Count; i++)
        {
            if (equipData.wingList[i].clipList.Count < EquipWingData.Instance.GetMaxClip(i + 1))
            {
                return true;
            }
        }
        return false;
    }
}
