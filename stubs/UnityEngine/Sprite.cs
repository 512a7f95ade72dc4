// Stand-in for UnityEngine.Sprite (Unity can't run here): blank placeholder
// assets with a name and no pixels; Resources.Load makes them with the parameterless constructor.
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>The sprite's area in its texture, in pixels; a placeholder has no pixels, so it is empty.</summary>
        public Rect rect { get; }
    }
}
