/// <summary>
/// 可拾取的道具。道具 id 即 PropType 的（磁铁、护盾、飞行、双倍能量、双倍分数）由 PlayerController 生效。
/// </summary>
public class PropBase : ItemBase
{
}
