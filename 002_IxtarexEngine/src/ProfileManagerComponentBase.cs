namespace Ixtarex.Engine {
public abstract partial class ProfileManagerComponentBase : ManagerBase
, Ixtarex.Aspects. IFastAccess {
  private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStart() {
    base.OnStart();
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStop() {
    base.OnStop();
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
    base.SetFastValue(token, level, value);
  }
}
}
