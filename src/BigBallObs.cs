/// <summary>
/// On landing, shakes the player camera with 8, 3 and 0.3, unless the player is flying.
/// </summary>
public class BigBallObs : BallObs
{
    public override void ShakeCamera()
    {
        if (PlayerController.Instance.playerMoveController.playerState == PlayerMoveController.PlayerMoveState.Fly)
            return;
        MonoSingletonBase<PlayerCamera>.Instance.ShakeCamera(8, 3, 0.3f);
    }
}
