/*
 * A Control subclass that adds only the IFastAccess interface; SlideZone and VFXBase derive from
 * it.
 */
using Ixtarex.Engine.UI.Controls;
namespace UserInterface.Components
{
    public class ControlBase : Control, global::Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Static, so one map serves every ControlBase instance.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ControlBase() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
