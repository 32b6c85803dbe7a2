using Ixtarex.Aspects;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Version is the navmesh configuration's version, set by its template; a subclass may report
    /// its own from it. VolumeAreas is null unless overridden.
    /// </summary>
    public abstract class NavMeshConfigComponent : Component
    {
        public virtual int Version { get; set; }

        public virtual Dictionary<string, int> VolumeAreas { get; }
    }
}
