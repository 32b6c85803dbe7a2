namespace Ixtarex.Engine {
    /// <summary>
    /// Whether the operation succeeded or failed, as callers ask it (ResultWithException is not
    /// partial, so the members stand beside it).
    /// </summary>
    public static class ResultWithExceptionSuccess {
        extension(ResultWithException resultWithException) {
            /// <summary>
            /// the operation succeeded: Result is true
            /// </summary>
            public bool Success {
                get { return resultWithException.Result; }
            }

            /// <summary>
            /// the operation failed: Result is false
            /// </summary>
            public bool Failed {
                get { return !resultWithException.Result; }
            }
        }
    }
}
