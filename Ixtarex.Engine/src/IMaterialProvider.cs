using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that draws with materials, and says when they change.
    /// </summary>
    public interface IMaterialProvider
    {
        IEnumerable<Material> Materials { get; }

        event EventHandler OnMaterialsChanged;
    }
}
