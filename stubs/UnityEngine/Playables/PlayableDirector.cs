// Stand-in for UnityEngine.Playables.PlayableDirector (Unity can't run here): plays no timeline,
// only records whether it was told to play.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; } = PlayState.Paused;

        public void Play()
        {
            state = PlayState.Playing;
        }
    }
}
