/*
 * A tab button for the world map, built on the project's ButtonBase, that holds an icon sprite and
 * a selected flag. Callers set both through write-only properties.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;

using Ixtarex.Engine.UI.Flash.Events;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    public class WorldMapTabButton : global::UserInterface.Components.ButtonBase, IFastAccess
    {
        #region --- MEMBERS ---

        private Ixtarex.Engine.UI.Flash.Display.Sprite icon;

        /// <summary>
        /// Like any bool field, it stays false until IsSelected is assigned.
        /// </summary>
        private bool isSelected;

        #endregion

        #region --- PROPERTIES ---

        public Ixtarex.Engine.UI.Flash.Display.Sprite Icon { [M(O.NoInlining)] set { icon = value; } }

        public bool IsSelected { [M(O.NoInlining)] set { isSelected = value; } }

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// No base constructor is named, so ButtonBase's parameterless constructor runs implicitly
        /// before this body.
        /// </summary>
        [M(O.NoInlining)]
        public WorldMapTabButton(string iconPath)
        {

        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
