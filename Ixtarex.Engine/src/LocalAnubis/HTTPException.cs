/*
 * An exception that carries an HTTP reply body and its numeric status code, which a handler can
 * write back to the client. Both constructors store the code as a plain int.
 */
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
            get {
                return response;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                response = value;
            }
        }

        public int ResponseCode {
            get {
                return responseCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                responseCode = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HTTPException(string response, HttpStatusCode responseCode) {
            Response = response;
            // The enum overload stores the numeric value, so HttpStatusCode.NotFound becomes 404.
            ResponseCode = (int)responseCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HTTPException(string response, int responseCode) {
            Response = response;
            // Any int is stored as given, with no check that it is a real HTTP status.
            ResponseCode = responseCode;
        }
    }
}
