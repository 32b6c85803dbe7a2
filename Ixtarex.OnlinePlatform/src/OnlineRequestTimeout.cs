/*
 * Timeout exception for an Online Platform request, carrying the request and the responses
 * received for it. Its setters are private, so only this class can fill them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Exception provided when an Online Platform request fails due to a timeout.
    /// </summary>
    public class OnlineRequestTimeout : TimeoutException, IOnlineRequestException
    {
        private List<HttpResponseMessage> responses;

        private FedRequestMessage fedRequest;

        public List<HttpResponseMessage> Responses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.responses;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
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
            private set
            {
                this.fedRequest = value;
            }
        }

        /// <summary>
        /// The last response, or null when none were recorded; with two responses this is index 1.
        /// </summary>
        public HttpResponseMessage Response => Responses.Count > 0 ? Responses[Responses.Count - 1] : null;

        /// <summary>
        /// Get-only auto-property, so only a constructor of this class can set it.
        /// </summary>
        public string Reason { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
