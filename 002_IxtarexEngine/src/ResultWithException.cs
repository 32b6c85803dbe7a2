using System;

namespace Ixtarex.Engine {
    /// <summary>
    /// Being a struct, default(ResultWithException) has Result false and Exception null.
    /// </summary>
    public struct ResultWithException {

        private readonly bool result;
        private readonly Exception exception;

        /// <summary>
        /// A call with only the result leaves Exception null.
        /// </summary>
        public ResultWithException(bool result, Exception exception = null) {
            this.result = result;
            this.exception = exception;
        }

        /// <summary>
        /// A success: Result true, no exception.
        /// </summary>
        public static ResultWithException SetResult() {
            return new ResultWithException(true);
        }

        /// <summary>
        /// A failure carrying its exception.
        /// </summary>
        public static ResultWithException SetException(Exception exception) {
            return new ResultWithException(false, exception);
        }

        /// <summary>
        /// result of the operation
        /// </summary>
        public bool Result {
            get { return result; }
        }
        /// <summary>
        /// exception if error occured
        /// </summary>
        public Exception Exception {
            get { return exception; }
        }
        /// <summary>
        /// the exception's message; null without an exception
        /// </summary>
        public string Message {
            get { return exception?.Message; }
        }
    }
}
