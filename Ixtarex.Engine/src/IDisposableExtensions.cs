using System;

namespace Ixtarex.Engine
{
    public static class IDisposableExtensions
    {
        /// <summary>
        /// Disposes the object through its IDisposable, also where it implements Dispose explicitly.
        /// </summary>
        public static void DisposeExplicit(IDisposable disposable)
        {
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
