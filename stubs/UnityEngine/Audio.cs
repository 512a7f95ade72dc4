// Stand-in for UnityEngine.AudioSource and AudioClip (Unity can't run here): no sound is heard. A source
// keeps the clip, loop, volume and play/pause state that the game sets; a clip is a blank placeholder
// that Resources.Load names after its path.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        /// <summary>True from Play until Stop or Pause (a placeholder clip has no end).</summary>
        public bool isPlaying { get; private set; }

        /// <summary>Plays the clip from its start.</summary>
        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        /// <summary>A playing source holds its place until UnPause.</summary>
        public void Pause()
        {
            paused = paused || isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }
    }
}
