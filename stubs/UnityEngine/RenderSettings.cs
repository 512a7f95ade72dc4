// Stand-in for UnityEngine.RenderSettings (Unity can't run here): the scene's fog switch, kept as
// set. The game's scenes have fog on: panels that show a model switch it off and back on.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog { get; set; } = true;
    }
}
