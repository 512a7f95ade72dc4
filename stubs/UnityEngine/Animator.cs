// Stand-in for UnityEngine.Animator (Unity can't run here): no clips play; the animator keeps the
// speed, culling mode and parameters that the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullCompletely = 2
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        public AnimatorCullingMode cullingMode { get; set; } = AnimatorCullingMode.AlwaysAnimate;

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        /// <summary>A trigger is a bool parameter that stays set until a transition uses it; none runs here.</summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }
    }
}
