// Stand-in for UnityEngine.ParticleSystem (Unity can't run here): emits nothing; it records
// whether it plays. As in Unity, Play and Stop also reach the particle systems below it.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.isPlaying = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.isPlaying = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
    }
}
