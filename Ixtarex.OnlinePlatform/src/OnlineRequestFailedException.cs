/*
 * Exception for a Federation request that received an unsuccessful response. It carries the
 * FedRequestMessage, the responses gathered and a reason string. The setters are protected, so
 * only this class and its subclasses fill them, and Response picks the last entry of Responses.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Exception provided when a Federation request does not receive a successful (as defined by <see cref="HttpResponseMessage.IsSuccessStatusCode"/>) response.
    /// </summary>
    public class OnlineRequestFailedException : Exception, IOnlineRequestException
    {
        private List<HttpResponseMessage> responses;

        private FedRequestMessage fedRequest;

        private string reason;

        /// <summary>
        /// The list set by this class or a subclass, returned as is rather than copied.
        /// </summary>
        public List<HttpResponseMessage> Responses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.responses;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.responses = value;
            }
        }

        public FedRequestMessage FedRequest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fedRequest;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.fedRequest = value;
            }
        }

        public HttpResponseMessage Response
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The last response is treated as the final one: with three responses it returns
                // index 2, and with none it returns null.
                return this.Responses.Count > 0 ? this.Responses [this.Responses.Count - 1] : null;
            }
        }

        public string Reason
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.reason;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                // Free-text reason, filled only by this class or a subclass through the protected
                // setter.
                this.reason = value;
            }
        }
    }
}
