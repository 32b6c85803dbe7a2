using System;

namespace Ixtarex.Engine
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// True for an exception that a handler must let through rather than swallow: a
        /// cancellation.
        /// </summary>
        public static bool ShouldFlow(this Exception ex)
        {
            return ex is OperationCanceledException;
        }
    }
}
