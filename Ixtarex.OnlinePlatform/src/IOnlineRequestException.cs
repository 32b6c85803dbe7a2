/*
 * Exposes what an online request exception carries: the FedRequestMessage, a single Response, a
 * Responses list and a Reason string, all of them read-only.
 */
using Ixtarex;
using Ixtarex.Util;

using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

using Ixtarex.Collections;
using System.Collections.Generic;


namespace Ixtarex.OnlinePlatform
{
    public interface IOnlineRequestException
    {
        FedRequestMessage FedRequest { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        HttpResponseMessage Response { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        List<HttpResponseMessage> Responses { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        string Reason { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
