using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  /// <summary>
  /// A remote call queued to go out once remote calls are enabled.
  /// </summary>
  public class SyncRequestReply : RPC
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SyncRequestReply(Component component, int methodId, params object[] args)
      : base(methodId, component, args)
    {
    }
  }
}
