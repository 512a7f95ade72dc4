/// <summary>
/// 障碍物：正面撞上死亡，侧面撞上眩晕（见 PlayerController）。
/// </summary>
public class ObstacleBase : ItemBase
{
}
