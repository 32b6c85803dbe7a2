using System;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Utils
{
    /// <summary>
    /// Disposes an object where it can be disposed: a display object (any event dispatcher), or
    /// anything disposable; others are left as they are.
    /// </summary>
    public static class DisposeAble
    {
        public static void Dispose(object obj)
        {
            if (obj is EventDispatcher)
                ((EventDispatcher)obj).Dispose();
            else
                (obj as IDisposable)?.Dispose();
        }
    }
}
