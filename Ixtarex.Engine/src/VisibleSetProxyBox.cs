/*
 * A component registered as "Visibility/Proxy Box" that stores a three-dimensional axis box
 * written through Box, which has a setter but no getter here, and takes part in fast access.
 */
using Ixtarex.Templates;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Visibility/Proxy Box", false)]
    public class VisibleSetProxyBox : Component, IFastAccess
    {
        private AxisBox3 box;
        public AxisBox3 Box
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { box = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
