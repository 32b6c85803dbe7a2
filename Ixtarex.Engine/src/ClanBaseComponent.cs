/*
 * Clan user component that adds no behaviour of its own: OnCreate only runs the base creation
 * step, and every fast-access write is forwarded unchanged to the base SetFastValue.
 */
namespace Ixtarex.Engine {
public class ClanBaseComponent : UserComponentBase
, Ixtarex.Aspects. IFastAccess {
  private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnCreate() {
    base.OnCreate();
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
    base.SetFastValue(token, level, value);
  }
}
}
