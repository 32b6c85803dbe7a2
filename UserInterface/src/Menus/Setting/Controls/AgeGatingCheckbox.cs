using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// Age confirmation checkbox built on CheckBoxBase, with its own label in tf_label.
    /// </summary>
    public class AgeGatingCheckbox : UserInterface.Components.CheckBoxBase, IFastAccess
    {
        private UserInterface.Components.TextBase tf_label;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Set-only. The label cannot be read back, only replaced.
        /// </summary>
        public string LabelID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// Get-only auto-property, assignable only in a constructor, so callers can use the field
        /// but never swap it.
        /// </summary>
        public UserInterface.Components.TextBase TextField
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// How long the option the box stands for stays hidden once it is ticked.
        /// </summary>
        public Time HideTime { get; set; }

        /// <summary>
        /// Whether the box offers to hide its option (set as the box is shown).
        /// </summary>
        public bool IsHiding { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AgeGatingCheckbox()
        {
        }
        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
