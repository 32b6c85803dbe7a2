/*
 * Profile manager base that, between OnStart and OnStop, listens for its world's server resuming
 * and sets hasUpdate when that happens. OnStart subscribes after the base start, and OnStop
 * unsubscribes before the base stop.
 */
namespace Ixtarex.Engine {
public abstract partial class ProfileManagerComponentBase : ManagerBase
, Ixtarex.Aspects. IFastAccess {
  private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStart() {
    base.OnStart();
    // Server is looked up again on each access, so OnStop detaches from whatever ServerComponent
    // the root holds at that time. The handler only comes off if that is the same component it was
    // attached to here.
    Server.ResumingServer += this.Server_ResumingServer;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStop() {
    Server.ResumingServer -= this.Server_ResumingServer;
    base.OnStop();
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
    base.SetFastValue(token, level, value);
  }
  /// <summary>
  /// The server of the manager's world (its root's ServerComponent).
  /// </summary>
  private ServerComponent Server => World?.Root?.GetComponent<ServerComponent>(true);
  /// <summary>
  /// A resumed server has the manager's user objects updated again.
  /// </summary>
  private void Server_ResumingServer(object sender, Connection e) {
    hasUpdate = true;
  }
}
}
