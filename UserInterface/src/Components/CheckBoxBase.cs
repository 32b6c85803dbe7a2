/*
 * A sprite-based tick box. Its ticked state lives in a single private flag that Checked reads and
 * writes directly. It holds two protected sprites, mc_off and mc_on, that subclasses can reach,
 * and it offers virtual Toggle and RefreshDisplay for subclasses to override. Outside code
 * subscribes through the CheckedChanged event, whose add and remove accessors are written by hand
 * instead of using a field-like event.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System;
namespace UserInterface.Components
{
    public class CheckBoxBase : global::Ixtarex.Engine.UI.Flash.Display.Sprite, global::Ixtarex.Aspects.IFastAccess
    {
        private EventHandler _checkedChanged;
        /// <summary>
        /// The only store behind Checked; a new box reads false, since bool fields start false.
        /// </summary>
        private bool _checked;
        /// <summary>
        /// Protected, so a subclass (for example, in a RefreshDisplay override) can reach both
        /// sprites directly.
        /// </summary>
        protected global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_off;
        protected global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_on;
        /// <summary>
        /// Static, so a single map serves every CheckBoxBase instance, subclass instances included.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Whether the box is ticked.
        /// </summary>
        public bool Checked
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _checked;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The value is stored as given, and writing the same value again is not checked
                // for.
                _checked = value;
            }
        }
        /// <summary>
        /// Get-only auto-property: only a CheckBoxBase constructor can give it a value, so a
        /// subclass cannot set it afterwards; the same holds for AssetOn.
        /// </summary>
        public global::Ixtarex.Engine.UI.Flash.Display.Sprite AssetOff
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }
        public global::Ixtarex.Engine.UI.Flash.Display.Sprite AssetOn
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CheckBoxBase() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TouchEndHandler(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Toggle() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void RefreshDisplay() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DispatchCheckedChanged() { }
        public event EventHandler CheckedChanged
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                return;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                return;
            }
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
