// Stand-ins for namespaces that the game's files import but never use (their libraries aren't here):
// one empty internal class each, so that the using directives compile.
namespace TortaRia
{
    internal static class NamespaceAnchor
    {
    }
}

namespace TortaRia.CSV
{
    internal static class NamespaceAnchor
    {
    }
}

namespace MathGame
{
    internal static class NamespaceAnchor
    {
    }
}

namespace SOD
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Jalraria.UIFiveCore
{
    internal static class NamespaceAnchor
    {
    }
}

namespace VacuumShaders.CurvedWorld
{
    internal static class NamespaceAnchor
    {
    }
}

namespace VacuumShaders.TheWorldIsCurved
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceAnchor
    {
    }
}
