// Stand-ins for namespaces that the game's files import but never use (their libraries aren't here):
// one empty declaration each, so that the using directives compile.
namespace TortaRia
{
}

namespace TortaRia.CSV
{
}

namespace MathGame
{
}

namespace SOD
{
}

namespace Jalraria.UIFiveCore
{
}

namespace VacuumShaders.CurvedWorld
{
}

namespace VacuumShaders.TheWorldIsCurved
{
}

namespace UnityEngine.Assertions
{
}

namespace UnityEngine.Serialization
{
}
