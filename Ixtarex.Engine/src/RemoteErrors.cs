/*
 * RequestResult holds a remote request's id, method id, response code and result, and its
 * properties only have setters. ComponentExtensions adds ValidateRestrictedCommandSource, whose
 * body is empty, so a call has no effect.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  public class RequestResult
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public RequestResult() { }

    uint id;
    int methodId;
    RemoteRequestContext.Response.ResponseCode response;
    object result;

    public uint Id { [MethodImpl(MethodImplOptions.NoInlining)] set { id = value; } }

    public int MethodId { [MethodImpl(MethodImplOptions.NoInlining)] set { methodId = value; } }

    public RemoteRequestContext.Response.ResponseCode Response { [MethodImpl(MethodImplOptions.NoInlining)] set { response = value; } }

    public object Result { [MethodImpl(MethodImplOptions.NoInlining)] set { result = value; } }
  }

  public static class ComponentExtensions
  {
    /// <summary>
    /// When no name is passed, the CallerMemberName attribute fills it with the calling member's
    /// name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ValidateRestrictedCommandSource(this Component component, RemoteSource context, [CallerMemberName] string name = null)
    {
    }
  }
}
