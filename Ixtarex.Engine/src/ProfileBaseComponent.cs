/*
 * A base component for profiles on top of UserComponentBase: its OnCreate only defers to the base,
 * and its IFastAccess setter passes every token on to the base class's SetFastValue.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    
	public class ProfileBaseComponent : UserComponentBase, Ixtarex.Aspects.IFastAccess
	{
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			base.OnCreate();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { base.SetFastValue(token, level, value); }
    }

}
