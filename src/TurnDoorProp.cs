/// <summary>
/// 传送门（道具 id 22）：生成时由 TurnDoorManager 决定通往的场景（天空城或城市），穿过时由 GateProp 切换过去。
/// </summary>
public class TurnDoorProp : GateProp
{
    public override void InitData(int id)
    {
        base.InitData(id);
        bool isSingleLane = PlayerController.Instance.playerInputController.inputLaneModel == PlayerInputControllor.InputLaneModel.SingleLane;
        sceneType = SingletonBase<TurnDoorManager>.Instance.GetSceneType(isSingleLane);
    }
}
