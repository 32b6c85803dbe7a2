/*
 * Exception that carries a stack trace string from native code next to the usual message and
 * optional inner exception. Each constructor hands message and inner exception to the base
 * Exception and stores the trace through one initializer.
 */
using System;

namespace Ixtarex.Engine
{
    public class NativeException : Exception
    {
        private string _nativeStackTrace;

        public NativeException(string nativeStackTrace)
        {
            InitNativeStackTrace(nativeStackTrace);
        }

        public NativeException(string message, string nativeStackTrace)
            : base(message)
        {
            InitNativeStackTrace(nativeStackTrace);
        }

        public NativeException(string message, string nativeStackTrace, Exception inner)
            : base(message, inner)
        {
            InitNativeStackTrace(nativeStackTrace);
        }

        /// <summary>
        /// All three constructors store the trace here, so it is set in one place, and null is kept
        /// as given.
        /// </summary>
        private void InitNativeStackTrace(string nativeStackTrace)
        {
            _nativeStackTrace = nativeStackTrace;
        }

        public string NativeStackTrace
        {
            get { return _nativeStackTrace; }
            private set { _nativeStackTrace = value; }
        }
    }
}
