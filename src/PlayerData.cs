using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's main save: props and currencies, city building levels, role, records and
/// counters. Everything saved lives in playerData; the change events are not saved.
/// </summary>
public class PlayerData : IJsonData<PlayerData>
{
    public PlayerDataParam playerData;

    public Action<int> EnergyChange;
    public Action<int> CrystalChange;
    public Action<int> JewelChange;
    public Action<int> CurCityIndexChange;
    public Action<int> MaxCityIndexChange;
    public Action<int> ScoreRecordChange;
    public Action<int> ScoreMultipleChange;

    public PlayerData()
    {
        string data = InitData(nameof(PlayerData), isBinary: true);
        playerData = JsonConvert.DeserializeObject<PlayerDataParam>(data);
        InitCityInfo();
        // The first login of a new day starts the resource video counts again (TipsPanel and
        // CityUpMatPanel stamp lastLoginTime on every start, so their own date check only sees a
        // day change while the game runs).
        if (playerData.adInfo.lastLoginTime.Date != DateTime.Now.Date)
        {
            playerData.adInfo.VideoGetEnergy = 0;
            playerData.adInfo.VideoGetCrystal = 0;
            playerData.adInfo.VideoGetJewel = 0;
        }
    }

    /// <summary>
    /// Gives every configured city and building an entry, so a new save (or a save from before a
    /// city was added) starts them at level 0.
    /// </summary>
    private void InitCityInfo()
    {
        List<PlayerCityItem> cityList = playerData.cityInfo.CityList;
        int cityCount = CityUpgradeData.Instance.GetCityCount();
        for (int i = 0; i < cityCount; i++)
        {
            if (cityList.Count <= i)
            {
                cityList.Add(new PlayerCityItem());
            }
            int buildingCount = CityUpgradeData.Instance.GetBuildingCount(i);
            while (cityList[i].buildingLevels.Count < buildingCount)
            {
                cityList[i].buildingLevels.Add(0);
            }
        }
    }

    /// <summary>
    /// Stamps the quit time (read by the offline reward) and writes the save, with the player's
    /// other data that nothing else saves (GameController saves on every pause and on quit).
    /// </summary>
    public void SaveData()
    {
        playerData.lastQuitTime = DateTime.Now;
        SaveData(JsonConvert.SerializeObject(playerData));
        SingletonBase<PlayerGuideData>.Instance.SaveData();
        SingletonBase<PlayerSettingData>.Instance.SaveData();
        SingletonBase<PlayerTaskData>.Instance.SaveData();
        SingletonBase<PlayerEquipData>.Instance.SaveData();
        SingletonBase<PlayerDailyTaskData>.Instance.SaveData();
        SingletonBase<PlayerAchievementData>.Instance.SaveData();
        SingletonBase<PlayerCashTurnTableData>.Instance.SaveData();
        SingletonBase<PlayerFreeToyData>.Instance.SaveData();
    }

    public void ClearEvent()
    {
        EnergyChange = null;
        CrystalChange = null;
        JewelChange = null;
        CurCityIndexChange = null;
        MaxCityIndexChange = null;
        ScoreRecordChange = null;
        ScoreMultipleChange = null;
    }

    #region 道具

    public int GetPropNum(PropType propType)
    {
        int num;
        playerData.propDic.TryGetValue((int)propType, out num);
        return num;
    }

    public bool HasProp(PropType type, int count)
    {
        return GetPropNum(type) >= count;
    }

    /// <summary>
    /// An equipment clip id (PropType 5..25) goes to PlayerEquipData as that plane's or wing's
    /// clip; every other type is counted here.
    /// </summary>
    public void AddPropNum(PropType propType, int count)
    {
        if (propType >= PropType.Ice && propType <= PropType.Clip20)
        {
            AddEquipClip((int)propType);
            return;
        }
        SetPropNum(propType, GetPropNum(propType) + count);
    }

    public void ReducePropNum(PropType propType, int costCount)
    {
        SetPropNum(propType, GetPropNum(propType) - costCount);
    }

    private void SetPropNum(PropType propType, int num)
    {
        playerData.propDic[(int)propType] = num;
        switch (propType)
        {
            case PropType.Energy:
                EnergyChange?.Invoke(num);
                break;
            case PropType.Crystal:
                CrystalChange?.Invoke(num);
                break;
            case PropType.Jewel:
                JewelChange?.Invoke(num);
                break;
        }
    }

    /// <summary>
    /// EquipClipData.GetIndex gives equipment id then clip number ("31" is equipment 3, clip 1).
    /// Ids up to Clip16 are plane clips, the rest wing clips.
    /// </summary>
    private void AddEquipClip(int clipId)
    {
        int equipId = EquipClipData.Instance.GetEquipId(clipId);
        int clipIndex = int.Parse(EquipClipData.Instance.GetIndex(clipId).Substring(equipId.ToString().Length));
        if (clipId <= (int)PropType.Clip16)
        {
            PlayerEquipData.Instance.AddPlaneClip(equipId, clipIndex);
        }
        else
        {
            PlayerEquipData.Instance.AddWingClip(equipId, clipIndex);
        }
    }

    /// <summary>
    /// Counts one more video watched for a resource today (TipsPanel and CityUpMatPanel reset the
    /// counts on a new day and compare them with BuildSetting.adGetResLimit).
    /// </summary>
    public void AddResAdTimes(PropType propType, int value)
    {
        switch (propType)
        {
            case PropType.Energy:
                playerData.adInfo.VideoGetEnergy += value;
                break;
            case PropType.Crystal:
                playerData.adInfo.VideoGetCrystal += value;
                break;
            case PropType.Jewel:
                playerData.adInfo.VideoGetJewel += value;
                break;
        }
    }

    #endregion

    #region 城市

    public int CurCityIndex
    {
        get
        {
            return playerData.curCityIndex;
        }
        set
        {
            playerData.curCityIndex = value;
            CurCityIndexChange?.Invoke(value);
        }
    }

    /// <summary>
    /// The highest unlocked city (0-based).
    /// </summary>
    public int MaxCityIndex
    {
        get
        {
            return playerData.maxCityIndex;
        }
        set
        {
            playerData.maxCityIndex = value;
            MaxCityIndexChange?.Invoke(value);
        }
    }

    public int GetBuildingLevel(int cityIndex, int buildingIndex)
    {
        return playerData.cityInfo.CityList[cityIndex].buildingLevels[buildingIndex];
    }

    /// <summary>
    /// Raises one building by a level (the caller has paid for it). When that completes every
    /// building of the highest city and a next city exists, the next city unlocks and its new
    /// role is revealed by NewRolePanel.
    /// </summary>
    public void UpgradeBuilding(int cityIndex, int buildingIndex)
    {
        PlayerCityItem city = playerData.cityInfo.CityList[cityIndex];
        city.buildingLevels[buildingIndex]++;
        city.totalLevel++;
        ScoreMultipleChange?.Invoke(ScoreMultiple);

        if (cityIndex == MaxCityIndex && IsCityComplete(cityIndex) && MaxCityIndex < CityUpgradeData.Instance.GetCityCount() - 1)
        {
            MaxCityIndex++;
            UIManager.Instance.ShowPanel(PanelType.NewRolePanel);
        }
    }

    private bool IsCityComplete(int cityIndex)
    {
        int buildingCount = CityUpgradeData.Instance.GetBuildingCount(cityIndex);
        for (int i = 0; i < buildingCount; i++)
        {
            if (GetBuildingLevel(cityIndex, i) < CityUpgradeData.Instance.GetBuildingConfig(cityIndex, i).maxLevel)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Building levels summed over every city.
    /// </summary>
    public int GetCityTotalLevel()
    {
        int total = 0;
        List<PlayerCityItem> cityList = playerData.cityInfo.CityList;
        for (int i = 0; i < cityList.Count; i++)
        {
            total += cityList[i].totalLevel;
        }
        return total;
    }

    /// <summary>
    /// The run score multiplier: 1 plus one for every building level.
    /// </summary>
    public int ScoreMultiple
    {
        get
        {
            return GetCityTotalLevel() + 1;
        }
    }

    /// <summary>
    /// Planes and wings open once the second city is unlocked.
    /// </summary>
    public bool IsEquipUnLock()
    {
        return MaxCityIndex >= 1;
    }

    /// <summary>
    /// Role awakening opens once the third city is unlocked.
    /// </summary>
    public bool IsRoleUpgradeUnLock()
    {
        return MaxCityIndex >= 2;
    }

    #endregion

    #region 角色

    public int CurRoleId
    {
        get
        {
            return playerData.curRoleId;
        }
        set
        {
            playerData.curRoleId = value;
        }
    }

    public int RoleEffectLevel
    {
        get
        {
            return playerData.roleEffectLevel;
        }
        set
        {
            playerData.roleEffectLevel = value;
        }
    }

    public string NickName
    {
        get
        {
            return playerData.nickName;
        }
        set
        {
            playerData.nickName = value;
        }
    }

    #endregion

    #region 记录与计数

    public int ScoreRecord
    {
        get
        {
            return playerData.scoreRecord;
        }
        set
        {
            playerData.scoreRecord = value;
            ScoreRecordChange?.Invoke(value);
        }
    }

    public int GameCount
    {
        get { return playerData.gameCount; }
        set { playerData.gameCount = value; }
    }

    /// <summary>
    /// Monsters hit towards the next chest (ScorePanel keeps the remainder).
    /// </summary>
    public int HitMonster
    {
        get { return playerData.hitMonster; }
        set { playerData.hitMonster = value; }
    }

    public int GetHitMonsterNum()
    {
        return playerData.hitMonster;
    }

    public int SkyCount
    {
        get { return playerData.skyCount; }
        set { playerData.skyCount = value; }
    }

    public int SkyGameCount
    {
        get { return playerData.skyGameCount; }
        set { playerData.skyGameCount = value; }
    }

    public int DoorCount
    {
        get { return playerData.doorCount; }
        set { playerData.doorCount = value; }
    }

    public int PacketCount
    {
        get { return playerData.packetCount; }
        set { playerData.packetCount = value; }
    }

    public int Level_CheckRewardSucceed
    {
        get { return playerData.level_CheckRewardSucceed; }
        set { playerData.level_CheckRewardSucceed = value; }
    }

    public int VideoFinishMainTask
    {
        get { return playerData.videoFinishMainTask; }
        set { playerData.videoFinishMainTask = value; }
    }

    public int VideoGetAchievementAward
    {
        get { return playerData.videoGetAchievementAward; }
        set { playerData.videoGetAchievementAward = value; }
    }

    public int VideoMatUpgradeBuilding
    {
        get { return playerData.videoMatUpgradeBuilding; }
        set { playerData.videoMatUpgradeBuilding = value; }
    }

    public DateTime LastQuitTime
    {
        get { return playerData.lastQuitTime; }
        set { playerData.lastQuitTime = value; }
    }

    public DateTime LastSceneVideoADTime
    {
        get { return playerData.lastSceneVideoADTime; }
        set { playerData.lastSceneVideoADTime = value; }
    }

    #endregion
}
