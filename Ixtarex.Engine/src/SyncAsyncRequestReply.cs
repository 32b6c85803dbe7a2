using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  /// <summary>
  /// A remote call whose answer comes back to its Request, taken as its Mode says.
  /// </summary>
  public class SyncAsyncRequestReply : RPC
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SyncAsyncRequestReply(SendRequests mode, Component component, int methodId, params object[] args)
      : base(methodId, component, args)
    {
      Mode = mode;
      Request = new RemoteRequestContext(component, Method(methodId).Name);
    }

    public SendRequests Mode { get; private set; }

    public RemoteRequestContext Request { get; private set; }
  }
}
