using System;

namespace Ixtarex.Engine {
    /// <summary>
    /// Being a struct, default(ResultWithException) has Result false and Exception null.
    /// </summary>
    public struct ResultWithException {

        /// <summary>
        /// The code of a failure whose reply could not be read.
        /// </summary>
        public const int ERROR_INTERNAL_ERROR = (int)System.Net.HttpStatusCode.InternalServerError;

        /// <summary>
        /// The code of a failure whose reply was empty.
        /// </summary>
        public const int NO_RESULT = (int)System.Net.HttpStatusCode.NoContent;

        private readonly bool result;
        private readonly Exception exception;
        private readonly int errorCode;

        /// <summary>
        /// A call with only the result leaves Exception null.
        /// </summary>
        public ResultWithException(bool result, Exception exception = null) {
            this.result = result;
            this.exception = exception;
            this.errorCode = 0;
        }

        /// <summary>
        /// A result with the code of its failure (an HTTP status or one of the codes above).
        /// </summary>
        public ResultWithException(bool result, int errorCode) {
            this.result = result;
            this.exception = null;
            this.errorCode = errorCode;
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
        /// the code of the failure; 0 without one
        /// </summary>
        public int ErrorCode {
            get { return errorCode; }
        }
        /// <summary>
        /// the exception's message; null without an exception
        /// </summary>
        public string Message {
            get { return exception?.Message; }
        }
    }
}
