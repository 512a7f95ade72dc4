// 跑酷关卡用到的枚举。数值有含义的地方（强转为 int、数组下标）在注释中说明。

/// <summary>
/// 场景类型。城市的值即城市下标：GameController 以 (SceneType)PlayerData.CurCityIndex 取当前城市，
/// TurnDoorManager 以 1..4 取 City2..City5，SectionSettingData 以 (int) 取过渡道路数组，
/// 音乐以值 + 1 取 MusicName。Null 不对应任何场景。
/// </summary>
public enum SceneType
{
    Null = -1,
    City = 0,
    City2 = 1,
    City3 = 2,
    City4 = 3,
    City5 = 4,
    SkyCity = 5,
    /// <summary>丛林城（第二座城）：ADReward3Panel 只在这里给飞行</summary>
    Jungle = City2,
    /// <summary>主界面场景；AddResourcesItem 中标记常驻的资源</summary>
    Normal = 7,
}

/// <summary>
/// 玩家输入。Null 与 None 都表示本帧没有输入（PlayerMoveController 以 None 判断是否清除预跳）。
/// </summary>
public enum PlayerInputType
{
    Null,
    None = Null,
    Up,
    Down,
    Left,
    Right,
    Click,
    Slow,
}

/// <summary>
/// 赛道。值即 PlayerLaneController.lanePosArray 的下标：0 左，1 中，2 右；Null 表示切道失败。
/// </summary>
public enum LaneType
{
    Left = 0,
    Center = 1,
    Right = 2,
    Null = 3,
}

/// <summary>
/// 速度阶段，按顺序递增（CreateSectionManager 以 + 1 进入下一阶段）。名字即 Section 表的 SpeedType 列。
/// </summary>
public enum SpeedType
{
    One,
    Two,
    Three,
    Four,
}

/// <summary>
/// 道路类型（RoadBase.roadType；只有直道）。
/// </summary>
public enum RoadType
{
    Normal,
}
