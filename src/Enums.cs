// 游戏共用的枚举。数值有含义的地方（强转为 int、数组下标、表格 id）在注释中说明。

/// <summary>
/// 道具 / 货币 id。值即 PropTypeData 表的 id（PropTypeData 以 (int)PropType 取行）。
/// 1..4 是玩家库存货币（TurnTableMgr 只把 1..4 加入库存）。Coin 是跑酷中拾取的能量币，
/// 与 Energy 同值（Section 以 (int)PropType.Coin 认出金币道具）。
/// 5..25 是装备碎片，值即 EquipClipData 的碎片 id：5..16 为飞机碎片（4 架 × 3 片），
/// 17..25 为翅膀碎片（3 个 × 3 片）；OpenTreasurePanel 以 Ice..Clip20（最后一片）判断碎片、
/// 以 &gt; Clip16 判断翅膀。
/// 36..41 是现金转盘的六种奖励（CashTurnTablePanel 随机 36..41）。
/// </summary>
public enum PropType
{
    Energy = 1,
    Coin = 1,
    Crystal = 2,
    Jewel = 3,
    Capsule = 4,

    /// <summary>第一个飞机碎片（飞机 1 碎片 1）</summary>
    Ice = 5,
    /// <summary>飞机 3 碎片 1</summary>
    Plane_Clip_3_1 = 11,
    /// <summary>最后一个飞机碎片</summary>
    Clip16 = 16,
    /// <summary>最后一个碎片（翅膀 3 碎片 3）</summary>
    Clip20 = 25,
    /// <summary>翅膀 2 碎片 1</summary>
    Wing_Clip_2_1 = 20,

    Magnet = 27,
    Shield = 28,
    DoubleEnergy = 29,
    DoubleScore = 30,
    Aircraft = 31,
    FreeReborn = 32,
    /// <summary>随机一个未拥有的装备碎片</summary>
    Equip_Clip = 33,
    CardA = 34,
    CardB = 35,

    CardComplete = 36,
    ComA = 37,
    ComB = 38,
    ComC = 39,
    ComD = 40,
    Model = 41,

    Equip_Clip_1 = 42,
    Equip_Clip_2 = 43,
    Equip_Clip_3 = 44,
    Equip_Clip_4 = 45,
    Equip_Clip_5 = 46,

    StrengTicket = 47,
    AdvTicket = 48,
    ThdAttrTicket = 49,
    BattleCard = 50,
}

/// <summary>
/// 主界面页签。值即 HomePanel.pageList 的下标。
/// </summary>
public enum HomePageType
{
    TaskPage = 0,
    CityPage = 1,
    MainPage = 2,
    RolePage = 3,
    EquipPage = 4,
}

public enum TaskPageType
{
    MainLine,
    Achievement,
}

/// <summary>
/// 新手引导步骤，按引导流程排列。
/// </summary>
public enum GuideStep
{
    Null,
    FirstEnterStartGame,
    GameStartOperation,
    GameUpOperation,
    GameDownOperation,
    GameLeftOperation,
    GameRightOperation,
    GameSlowOperation,
    HitMonsterTip,
    FirstEnterScorePanel,
    SecondEnterScorePanel,
    EnterTreasure,
    UnlockTreasure,
    OpenTreasure,
    EnterCityPage,
    CityPageUpgrade,
    CityUpgradeFinish,
    EnterMainPage,
    MainPageStart,
    EnterTaskPage,
    TaskPageGet,
    EnterRolePage,
    ChangeRole,
    ChangeRoleSelect,
    EnterEquipPage,
    EquipTips,
    EquipItem,
    RoleUpRewardTip,
    RoleUpEnterRolePage,
    EnterRoleUpPanel,
    RoleUp,
    RoleLevelTip,
    RoleUpBack,
    RoleUpTip,
}

/// <summary>
/// 引导手指出现的位置。
/// </summary>
public enum HandShowType
{
    MainPageStart,
    MainPageLeft,
    MainPageRight,
    MainPageTask,
    MainPageTreasure,
    MainLinePageGoBtn,
    MainLinePageGetBtn,
    CityPageUpgrade,
    RolePageUpgrade,
    EquipPagePlaneCombie,
    EquipPagePlaneUpgrade,
    EquipPageWingCombie,
    EquipPageWingUpgrade,
    ADReward2Panel,
    ADReward3Panel,
}

public enum PopTipsType
{
    Start,
    Speed,
    HighScore,
    Task,
    Treasure,
}

public enum AtlasType
{
    UIAtlas,
}

public enum SoundName
{
    ButtonClick,
    StartGame,
    CountDown,
    Move,
    Fly,
    FlyEnd,
    Flash,
    Fire,
    Bus,
    AttackWave,
    ShieldExplore,
    SceneDestroy,
    GetEnergy,
    NewRecord,
    WinMusic,
    Reward,
    OpenTreasureGetProp,
    BuildUpgrade,
    NewRole,
    RoleSelect,
}

/// <summary>
/// 背景音乐。跑酷时按城市播放：城市下标 n 对应值 n + 1（GameController、SpaceController）。
/// </summary>
public enum MusicName
{
    UIBackground = 0,
    GameBackground1 = 1,
    GameBackground2 = 2,
    GameBackground3 = 3,
    GameBackground4 = 4,
    GameBackground5 = 5,
}

/// <summary>
/// 广告点。名字即 AdConfigData 表的行名。
/// </summary>
public enum ADSpot
{
    ADReward2PanelStart,
    ADReward2PanelEnd,
    ADReward3PanelStart,
    ADReward3PanelEnd,
    AutoFlyPanelStart,
    AutoFlyPanelEnd,
    EquipUpgradePanelStart,
    EquipUpgradePanelEnd,
    GameUIPanelStart,
    GameUIPanelEnd,
    MaxTreasurePanelStart,
    MaxTreasurePanelEnd,
    OfflinePanelStart,
    OfflinePanelEnd,
    PausePanelStart,
    PausePanelEnd,
    RebornPanelStart,
    RebornPanelEnd,
    ScorePanelStart,
    ScorePanelEnd,
    SettingPanelStart,
    SettingPanelEnd,
    TipsPanelStart,
    TipsPanelEnd,

    CPChangeHomePage,
    SceneAchievementPage,
    SceneCashMultRewardClose,
    SceneFinishMainTask,
    SceneFinishSky,
    SceneGameUIPanel,
    SceneMatUpgradeBuilding,
    SceneOpenTreasurePanelEnd,
    SceneRewardSelectOne,
    SceneScorePanel,
    SceneSignWeekPanel,

    VideoCashLottery,
    VideoCashLotteryDouble,
    VideoCashLotteryTriple,
    VideoCityGetCrystal,
    VideoCityGetEnergy,
    VideoCityUpgrade,
    VideoDoubleCoin,
    VideoDoubleTime,
    VideoFreeToy,
    VideoGetCrystal,
    VideoGetEnergy,
    VideoGetFiveChange,
    VideoGetJewel,
    VideoIWantAll,
    VideoMaxTreasure,
    VideoOffline,
    VideoPacket,
    VideoRareReward,
    VideoReborn,
    VideoScoreMultReward,
    VideoSkill,
    VideoTreasureBuy,
    VideoTreasureOpen,
    VideoTreasureUnLock,
}

/// <summary>
/// 广告形式。AdConfigData 表的格子写这里的名字；None 表示该广告点不放广告。
/// </summary>
public enum ADType
{
    None,
    Video,
    Interstitial,
}

/// <summary>
/// 广告渠道。名字即 AdConfigData 表的列名（BuildSetting.adChannel 选列）。
/// </summary>
public enum AdChannelsType
{
    Default,
}

/// <summary>
/// 计费点类型（ShopSettingData 的礼包配置）。
/// </summary>
public enum PayType
{
    MonthCard,
    Gift,
}

/// <summary>
/// 商店礼包 id（id 1 是月卡，见 ShopMgr.BuyMonthCard）。
/// </summary>
public enum EShopGiftEnum
{
    Giftpack_Autoskip = 2,
    Giftpack_TreasureIncrease = 3,
    Treasure_FastTime = 4,
}

/// <summary>
/// 宝箱栏位状态。None 是空栏位。
/// </summary>
public enum TreasureState
{
    None,
    Lock,
    UnLock,
    RemianingTime,
    Get,
    Buy,
}

/// <summary>
/// 宝箱种类。值即宝箱的 itemId（TreasureMgr.AddTreasure 强转）。
/// </summary>
public enum TreasureType
{
    CommonBox = 1,
    EquipBox = 2,
    RoleEffectBox = 3,
}

/// <summary>
/// 主线任务类型。名字即 TaskData 表的 TaskType 列。
/// </summary>
public enum TaskType
{
    RunCount,
    CollectCoin,
    SingleColletScore,
    SceneColletScore,
    HitMonsterCount,
    SkipRoadblocks,
    EnterSkyCount,
    EnterTransferGate,
    EnterSecretArea,
    ColletTreasure,
    OpenTreasure,
    CityUpgrade,
    CityMaxUpgrade,
    RoleUpgrade,
    EquipUpgrade,
    CollectEquip,
    CollectPlane,
    CollectWing,
    CollectPlaneAndWing,
    PlaneAndWingUpgrade,
    FinishAllDailyTask,
}

public enum DailyTaskType
{
    NewHighRecord,
    SlidCrash,
    UseReborn,
    EnterTransferGate,
    ColletTreasure,
    OpenTreasure1,
    OpenTreasure2,
    RoleUpgrade,
    EquipUpgrade,
}

/// <summary>
/// 每日任务难度。DailyTaskCheckManager 以 0..3 遍历。
/// </summary>
public enum DailyTaskLevel
{
    A,
    B,
    C,
    D,
}

/// <summary>
/// 成就类型。名字即 AchievementData 表的类型列，也是 PlayerAchievementData 的计数键。
/// </summary>
public enum AchievementType
{
    RunCount,
    JumpCount,
    SlideCount,
    KillCount,
    MaxScore,
    HistoryScore,
    EnterSkyCount,
    CommonBoxCount,
    EquipBoxCount,
    RoleBoxCount,
    OpenCommonCount,
    OpenEquipCount,
    OpenRoleCount,
    EquipGetCount,
    EquipUpgradeCount,
}

/// <summary>
/// 红点。
/// </summary>
public enum TrackPointType
{
    None,
    BottomCity,
    BottomTask,
    BottomEquip,
    BuildingItem,
    MainLineTap,
    AchievementTap,
    AchRedDot,
    DailyTaskRedDot,
    DailyTaskGetBtn,
    EquipPlanePageTap,
    EquipWingPageTap,
    EquipPlaneItem,
    EquipWingItem,
    SignRedDot,
    MainFreeToy,
    ScorePanelFreeToy,
}

public enum FreeToyType
{
    None,
    Energy,
    Firework,
    CardA,
    CardB,
    Model,
}

/// <summary>
/// 画质档位。值即 SectionSettingData.farClipPlaneArr 的下标（Null 也要有一项）。
/// </summary>
public enum DeviceQualityLevel
{
    Null,
    Low,
    Middle,
    High,
}

/// <summary>
/// 角色觉醒效果。名字即 ModelData 表的效果列。
/// </summary>
public enum RoleEffectType
{
    AddScore,
    AddEnergy,
    AddKill,
}

public enum LanguageType
{
}
