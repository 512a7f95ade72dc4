/// <summary>
/// Plays the bus sound, skipped while the player is in the Fly state.
/// </summary>
public class BusObs : MovingObs
{
    public override void PlaySound()
    {
        if (PlayerController.Instance.playerMoveController.playerState == PlayerMoveController.PlayerMoveState.Fly)
            return;
        AudioManager.Instance.PlaySound(SoundName.Bus);
    }
}
