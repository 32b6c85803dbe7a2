using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that a scene read from Collada binds to the native node made for it.
    /// </summary>
    public interface IColladaNodeComponent
    {
        void BindToNode(IntPtr node);
    }
}
