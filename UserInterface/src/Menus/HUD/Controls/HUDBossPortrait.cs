/*
 * A display sprite that keeps a character component and two sprite fields, a holder and a
 * portrait, with RefreshDisplay and LoadPortrait as its private update steps. It also takes values
 * keyed by token and level through IFastAccess.SetFastValue.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDBossPortrait : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
    {
        private CharacterComponent _charComp;
        private Sprite mc_holder;
        private Sprite mc_portrait;

        public CharacterComponent CharComp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HUDBossPortrait()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPortrait()
        {
        }

        /// <summary>
        /// Implemented explicitly, so it can be called only through an IFastAccess reference, not
        /// through a HUDBossPortrait variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
