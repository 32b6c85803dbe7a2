/*
 * Defines two thin button subclasses for the main menu, each passing construction to its base and
 * implementing IFastAccess explicitly. GameModeButtonSmall forwards its background path and timer
 * flag to GameModeButton unchanged. MainIconButton keeps an icon string that callers set through a
 * write-only property.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
using UserInterface.Components;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Main.Controls
{
    public class GameModeButtonSmall : GameModeButton, IFastAccess
    {
        /// <summary>
        /// Takes the background and the timer flag, as GameModeButton does.
        /// </summary>
        [M(O.NoInlining)]
        public GameModeButtonSmall(string backgroundPath, bool useTimer = true)
            : base(backgroundPath, useTimer)
        {
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IFastAccess reference, not
        /// through a GameModeButtonSmall variable.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    public class MainIconButton : RedDotVFXButton, IFastAccess
    {
        #region --- MEMBERS ---

        /// <summary>
        /// Written only through Icon; the class declares no getter for it.
        /// </summary>
        private string icon;

        #endregion

        #region --- PROPERTIES ---

        public string Icon { [M(O.NoInlining)] set { icon = value; } }

        #endregion

        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public MainIconButton(string background, string icon)
            : base()
        {
        }

        #endregion

        #region --- METHODS (PRIVATE) ---

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
