/// <summary>
/// 传送门（道具 id 22）：生成时由 TurnDoorManager 决定通往的场景，穿过时由 GateProp 切换过去。
/// 不去天空城时，只占一条道的门（预制体上勾选 isSingleLane）和单道跑动中遇到的门通往随机一座已解锁的城市，
/// 其它的门通往大都会。
/// </summary>
public class TurnDoorProp : GateProp
{
    public bool isSingleLane;//只占一条道的门

    public override void InitData(int id)
    {
        base.InitData(id);
        bool singleLane = isSingleLane || PlayerController.Instance.playerInputController.inputLaneModel == PlayerInputControllor.InputLaneModel.SingleLane;
        sceneType = SingletonBase<TurnDoorManager>.Instance.GetSceneType(singleLane);
    }
}
