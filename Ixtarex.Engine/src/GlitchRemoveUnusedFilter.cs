using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The kinds of native resources RemoveUnusedGlitchResources releases, as flags.
    /// </summary>
    [Flags]
    public enum GlitchRemoveUnusedFilter : uint
    {
    }
}
