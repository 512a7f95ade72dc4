/*
 * Holds one run's state as a singleton: the flags the game loop checks, active-effect flags, prop
 * durations from build settings, and counters for coins, score, kills and player actions. Several
 * setters raise change events, and four counters report to the daily-task manager on any nonzero
 * value. At run end, CheckTask passes the counters to the task and achievement managers and then
 * zeroes them. CheckRoleAddition raises coins, kills or score by the current role's effect
 * percentage.
 */
using UnityEngine;

public class GameData : SingletonBase<GameData>
{

    #region 道具数值
    /// <summary>
    /// Each effect keeps a current and a total duration; SetPropTime fills both from BuildSetting
    /// on every run's Init.
    /// </summary>
    public float magnetTime;
    public float totalMagnetTime;
    public float protectShieldTime;
    public float totalProtextShieldTime;
    public float aircraftTime;
    public float totalAircraftTime;
    public float doubleCoinTime;
    public float totalDoubleCoinTime;
    /// <summary>
    /// The defaults of 10 are overwritten by SetPropTime.
    /// </summary>
    public float doubleScoreTime = 10;
    public float totalDoubleScoreTime = 10;
    /// <summary>
    /// Ad turntable cooldown in seconds; StartGame zeroes curAdTurnTableCD and OnUpdate counts it
    /// down with no floor, so it goes negative.
    /// </summary>
    public float adTurnTableCD = 60;
    public float curAdTurnTableCD = 0;
    public int rebornTimes;

    public int treasureCount = 0;

    #endregion

    #region 每日任务
    TreasureType skyTreasureType = TreasureType.EquipBox;
    public TreasureType SkyTreasureType
    {
        get { return skyTreasureType; }
        set { skyTreasureType = value; }
    }
    #endregion

    #region 用于统计的数据
    /// <summary>
    /// 每日任务计次管理
    /// </summary>
    private static DailyTaskCheckManager dailyMgr;
    #endregion

    #region Data
    #region 开始跑关属性
    private SceneType curRunSceneType;
    public SceneType CurRunSceneType { get { return this.curRunSceneType; } set { this.curRunSceneType = value; } }

    private int freeRebornCount;
    /// <summary>
    /// The setter raises FreeRebornChangeEvent on every assignment, even when the value is
    /// unchanged, such as StartGame's 0.
    /// </summary>
    public int FreeRebornCount
    {
        get
        {
            return this.freeRebornCount;
        }
        set
        {
            this.freeRebornCount = value;
            if (FreeRebornChangeEvent != null)
            {
                FreeRebornChangeEvent(this.freeRebornCount);
            }
        }
    }
    public event System.Action<int> FreeRebornChangeEvent;

    private bool isEnter;
    private bool isDead;
    private bool isPause;
    private bool isRunning;
    private bool isMagnet;
    private bool isDoubleCoin;
    private bool isDoubleScore;
    private bool isProtectShield;
    private bool isAircraft;
    private int energyCount;
    private float scoreCount;
    /// <summary>
    /// Starts at 1; StartGame replaces it from PlayerData through the setter, raising
    /// ScoreMultipleChangeEvent.
    /// </summary>
    private int scoreMultiple = 1;
    private float runDistance;
    private int hitMonster;
    private int goThroughCheckPoint;
    private int slidCrash;
    private int enterTransferGate;
    private int colletTreasure;
    private int useReborn;
    private int skipRoadblocks;
    private int slideThroughObstacle;
    #endregion

    #region 游戏进行状态
    /// <summary>
    /// 开始是否
    /// </summary>
    public bool IsEnter
    {
        get
        {
            return isEnter;
        }
        set
        {
            isEnter = value;
        }
    }

    /// <summary>
    /// 玩家是否死亡
    /// </summary>
    public bool IsDead
    {
        get { return isDead; }
        set { isDead = value; }
    }

    /// <summary>
    /// 游戏是否暂停
    /// </summary>
    public bool IsPause
    {
        get
        {
            return isPause;
        }
        set
        {
            isPause = value;
        }
    }

    /// <summary>
    /// 游戏是否在进行
    /// </summary>
    public bool IsRunning
    {
        get { return isRunning; }
        set { isRunning = value; }
    }

    #endregion

    #region 游戏效果状态
    public bool IsMagnet
    {
        get { return isMagnet; }
        set { isMagnet = value; }
    }

    public bool IsDoubleCoin
    {
        get { return isDoubleCoin; }
        set { isDoubleCoin = value; }
    }

    public bool IsDoubleScore
    {
        get { return isDoubleScore; }
        set { isDoubleScore = value; }
    }

    public bool IsProtectShield
    {
        get { return isProtectShield; }
        set { isProtectShield = value; }
    }

    public bool IsAircraft
    {
        get { return isAircraft; }
        set { isAircraft = value; }
    }
    #endregion

    #region 游戏数据统计
    /// <summary>
    /// 结算金币
    /// </summary>
    public int EnergyCount
    {
        get { return energyCount; }
        // Raises EnergyChangeEvent on every assignment, including the zeroing in ResetTaskData and
        // the role bonus.
        set
        {
            energyCount = value;
            if (EnergyChangeEvent != null)
            {
                EnergyChangeEvent(energyCount);
            }
        }
    }
    public event System.Action<int> EnergyChangeEvent;

    /// <summary>
    /// 结算分数
    /// </summary>
    public float ScoreCount
    {
        get { return scoreCount; }
        // Raises ScoreChangeEvent the same way; Reset and ResetTaskData both go through here.
        set
        {
            scoreCount = value;
            if (ScoreChangeEvent != null)
            {
                ScoreChangeEvent(scoreCount);
            }
        }
    }
    public event System.Action<float> ScoreChangeEvent;

    public int ScoreMultiple
    {
        get
        {
            return scoreMultiple;
        }
        set
        {
            scoreMultiple = value;

            if (ScoreMultipleChangeEvent != null)
            {
                ScoreMultipleChangeEvent(scoreMultiple);
            }
        }
    }
    public event System.Action<int> ScoreMultipleChangeEvent;

    /// <summary>
    /// 奔跑距离
    /// </summary>
    public float RunDistance
    {
        get { return runDistance; }
        set
        {
            runDistance = value;
        }
    }

    /// <summary>
    /// 击杀怪物数量
    /// </summary>
    public int HitMonster
    {
        get { return hitMonster; }
        set
        {
            hitMonster = value;
            if (HitMonsterChangeEvent != null)
            {
                HitMonsterChangeEvent(hitMonster);
            }
        }
    }
    public event System.Action<int> HitMonsterChangeEvent;

    /// <summary>
    /// Only the ad turntable cooldown advances here, by the game loop's scaled step.
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        curAdTurnTableCD -= deltaTime;
    }

    /// <summary>
    /// 经过Check点的次数
    /// </summary>
    public int GoThroughCheckPoint
    {
        get { return goThroughCheckPoint; }
        set { goThroughCheckPoint = value; }
    }

    /// <summary>
    /// 通过滑铲碰撞而通过阻碍
    /// </summary>
    public int SlidCrash
    {
        get { return slidCrash; }
        set
        {
            slidCrash = value;
            // For any nonzero value the daily task counts exactly 1, not the change: going from 3
            // to 4 counts 1, and the reset to 0 counts nothing.
            if (value != 0)
            {
                dailyMgr.Check(DailyTaskType.SlidCrash, 1);
            }
        }
    }

    /// <summary>
    /// 进入过传送门
    /// </summary>
    public int EnterTransferGate
    {
        get { return enterTransferGate; }
        set
        {
            enterTransferGate = value;
            // Same rule as SlidCrash: one daily count per nonzero assignment.
            if (value != 0)
            {
                dailyMgr.Check(DailyTaskType.EnterTransferGate, 1);
            }
        }
    }

    /// <summary>
    /// 收集过宝箱
    /// </summary>
    public int ColletTreasure
    {
        get { return colletTreasure; }
        set
        {
            colletTreasure = value;
            // Same rule: one daily count per nonzero assignment.
            if (value != 0)
            {
                dailyMgr.Check(DailyTaskType.ColletTreasure, 1);
            }
        }
    }

    /// <summary>
    /// 使用过重生
    /// </summary>
    public int UseReborn
    {
        get { return useReborn; }
        set
        {
            useReborn = value;
            // Same rule: one daily count per nonzero assignment.
            if (value != 0)
            {
                dailyMgr.Check(DailyTaskType.UseReborn, 1);
            }
        }
    }

    /// <summary>
    /// 跳过的阻碍物
    /// </summary>
    public int SkipRoadblocks
    {
        get
        {
            return skipRoadblocks;
        }
        set
        {
            skipRoadblocks = value;
        }
    }

    /// <summary>
    /// 滑铲跳过的阻碍物
    /// </summary>
    public int SlideThroughObstacle
    {
        get
        {
            return slideThroughObstacle;
        }
        set
        {
            slideThroughObstacle = value;
        }
    }

    /// <summary>
    /// Rounds the float score for the integer checks, e.g. 1234.6 becomes 1235, and reports run
    /// totals to the daily, task and achievement managers; the NewHighRecord check uses the
    /// singleton directly, not dailyMgr.
    /// </summary>
    public void CheckTask()
    {
        SingletonBase<DailyTaskCheckManager>.Instance.Check(DailyTaskType.NewHighRecord, Mathf.RoundToInt(ScoreCount));

        TaskCheckManager taskMgr = SingletonBase<TaskCheckManager>.Instance;
        taskMgr.Check(TaskType.RunCount, 1);
        taskMgr.Check(TaskType.SkipRoadblocks, SkipRoadblocks);
        taskMgr.Check(TaskType.SingleColletScore, Mathf.RoundToInt(ScoreCount));
        taskMgr.Check(TaskType.CollectCoin, EnergyCount);
        taskMgr.Check(TaskType.HitMonsterCount, HitMonster);
        taskMgr.Check(TaskType.SceneColletScore, Mathf.RoundToInt(ScoreCount));
        taskMgr.Check(TaskType.EnterTransferGate, EnterTransferGate);

        AchievementCheckManager achieveMgr = SingletonBase<AchievementCheckManager>.Instance;
        achieveMgr.Check(AchievementType.RunCount, 1);
        achieveMgr.Check(AchievementType.JumpCount, SkipRoadblocks);
        achieveMgr.Check(AchievementType.SlideCount, SlideThroughObstacle);
        achieveMgr.Check(AchievementType.KillCount, HitMonster);

        // Must come after every check has read the counters; a second call would report zeros plus
        // another run count of 1.
        ResetTaskData();
    }

    /// <summary>
    /// value is a percentage for the current role's effect level, and each name in the role's array
    /// must parse as RoleEffectType or Enum.Parse throws. A name listed twice applies again to the
    /// already raised total.
    /// </summary>
    public void CheckRoleAddition()
    {
        string[] effArr = SingletonBase<ModelData>.Instance.GetRoleEffectArr(SingletonBase<PlayerData>.Instance.CurRoleId);
        int value = SingletonBase<RoleEffectData>.Instance.GetTotalValue(SingletonBase<PlayerData>.Instance.RoleEffectLevel);
        for (int i = 0; i < effArr.Length; i++)
        {
            switch ((RoleEffectType)System.Enum.Parse(typeof(RoleEffectType), effArr[i]))
            {
                case RoleEffectType.AddEnergy:
                    // For example, 250 coins with value 20 adds (int)(250 × 20 × 0.01) = 50,
                    // giving 300.
                    EnergyCount += (int)(EnergyCount * value * 0.01f);
                    break;
                case RoleEffectType.AddKill:
                    HitMonster += (int)(HitMonster * value * 0.01f);
                    break;
                case RoleEffectType.AddScore:
                    // The bonus is truncated before it is added to the float score, e.g. 99.5 at
                    // 10 percent adds 9, not 9.95.
                    ScoreCount += (int)(ScoreCount * value * 0.01f);
                    break;
            }
        }
    }

    /// <summary>
    /// Reports only the single-run score and resets nothing.
    /// </summary>
    public void CheckMainLineTask()
    {
        TaskCheckManager taskMgr = SingletonBase<TaskCheckManager>.Instance;
        taskMgr.Check(TaskType.SingleColletScore, Mathf.RoundToInt(ScoreCount));
    }

    /// <summary>
    /// Uses the setters, so change events fire and the four daily-task counters take 0 without
    /// reporting; RunDistance and ScoreMultiple are left as they are.
    /// </summary>
    public void ResetTaskData()
    {
        EnergyCount = 0;
        HitMonster = 0;
        GoThroughCheckPoint = 0;
        SlidCrash = 0;
        EnterTransferGate = 0;
        ColletTreasure = 0;
        UseReborn = 0;
        ScoreCount = 0;
        SkipRoadblocks = 0;
        SlideThroughObstacle = 0;
    }
    #endregion

    #endregion

    #region Fun
    #region 初始化Data数据
    /// <summary>
    /// GameController.StartRun calls this on each run; it binds the static dailyMgr, so the
    /// daily-task counters must not be set nonzero before it runs.
    /// </summary>
    public void Init()
    {
        SetPropTime();
        dailyMgr = SingletonBase<DailyTaskCheckManager>.Instance;
    }

    /// <summary>
    /// Sets current and total to the same configured value, so each run starts with full prop
    /// durations.
    /// </summary>
    private void SetPropTime()
    {
        magnetTime = BuildSetting.Instance.magnetTime;
        totalMagnetTime = BuildSetting.Instance.magnetTime;
        protectShieldTime = BuildSetting.Instance.protectShieldTime;
        totalProtextShieldTime = BuildSetting.Instance.protectShieldTime;
        aircraftTime = BuildSetting.Instance.aircraftTime;
        totalAircraftTime = BuildSetting.Instance.aircraftTime;
        doubleCoinTime = BuildSetting.Instance.doubleCoinTime;
        totalDoubleCoinTime = BuildSetting.Instance.doubleCoinTime;
        doubleScoreTime = BuildSetting.Instance.doubleScoreTime;
        totalDoubleScoreTime = BuildSetting.Instance.doubleScoreTime;
    }
    #endregion

    /// <summary>
    /// Run from GameController.StartGame, ahead of StartRun and its Init; copies the multiplier and
    /// scene from PlayerData, applies equipment effects, and zeroes the turntable cooldown and free
    /// reborns.
    /// </summary>
    public void StartGame()
    {
        ScoreMultiple = SingletonBase<PlayerData>.Instance.ScoreMultiple;
        CurRunSceneType = (SceneType)SingletonBase<PlayerData>.Instance.CurCityIndex;
        MonoSingletonBase<EquipmentMgr>.Instance.SetEquipPlaneEffect();
        MonoSingletonBase<EquipmentMgr>.Instance.SetEquipWingEffect();
        MonoSingletonBase<EquipmentMgr>.Instance.SetEquipLinkEffect();
        curAdTurnTableCD = 0;
        FreeRebornCount = 0;
    }

    /// <summary>
    /// Clears only the score, raising ScoreChangeEvent.
    /// </summary>
    public void Reset()
    {
        ScoreCount = 0;
    }
    #endregion
}
