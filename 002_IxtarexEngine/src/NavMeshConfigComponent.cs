using Ixtarex.Aspects;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Subclasses must supply Version. VolumeAreas is null unless overridden.
    /// </summary>
    public abstract class NavMeshConfigComponent : Component
    {
        public abstract int Version { get; }

        public virtual Dictionary<string, int> VolumeAreas { get; }
    }
}
