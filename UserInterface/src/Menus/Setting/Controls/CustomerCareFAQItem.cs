/*
 * A Sprite for one FAQ entry, made of a title text field and a description text field. Callers
 * supply both texts by string ID through two write-only properties.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Setting.Controls
{
    public class CustomerCareFAQItem : Sprite, IFastAccess
    {
        private UserInterface.Components.TextBase tf_title;
        private UserInterface.Components.TextBase tf_description;
        /// <summary>
        /// Static, one map shared by all FAQ items; null until assigned.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Write-only; takes an ID string, not display text, and it cannot be read back.
        /// </summary>
        public string TitleStrId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string DescriptionStrId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomerCareFAQItem()
        {
        }
        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
