/*
 * Lets a caller judge an HTTP exchange: GetInitialState supplies a ResponseInspectorState, and
 * Inspect takes that state with the request, response and exception to choose Ok, Retry, Abort or
 * ThrowException.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Ixtarex.OnlinePlatform
{
    public enum InspectionResult
    {
        Ok,
        Retry,
        Abort,
        ThrowException,
    }

    public interface IResponseInspector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception);

        [MethodImpl(MethodImplOptions.NoInlining)]
        ResponseInspectorState GetInitialState();
    }
}
