/*
 * An IEnvMapConfig implementation that adds no members of its own.
 */
using Ixtarex.Engine.Rendering;

namespace Ixtarex.Engine
{
    public class EnvMapConfig : IEnvMapConfig
    {
    }
}
