using System;
using System.Net;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    /// <summary>
    /// An HTTP failure that carries the response text and its status code.
    /// </summary>
    public class HTTPException : Exception {
        private string response;

        private int responseCode;

        public string Response {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public int ResponseCode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HTTPException(string response, HttpStatusCode responseCode) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HTTPException(string response, int responseCode) {
        }
    }
}
