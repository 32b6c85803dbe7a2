using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A managed wrapper of a native engine object: Self is the handle that the native entry points
    /// take. Wrappers implement it explicitly, so the raw handle is reached only through this type.
    /// </summary>
    public interface INativeReference
    {
        IntPtr Self { get; }
    }
}
