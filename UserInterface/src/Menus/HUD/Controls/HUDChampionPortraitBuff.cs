/*
 * A sprite for one buff icon with an optional stack count, holding an icon path, a buff type and a
 * stack number. Setting IconPath stores the path and then calls RefreshIcon. The stack sprite,
 * stack text and default-buff sprite are protected so that subclasses can drive them.
 * HUDHealthBarBuff does this, writing the count into the text and showing the stack sprite only
 * when that text is non-empty.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDChampionPortraitBuff : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
    {
        private string _iconPath;
        private global::Game.BuffType _bufftype;
        private int _buffStack;
        /// <summary>
        /// HUDHealthBarBuff's Text setter writes tf_stack.Text and sets mc_stack.Visible, so
        /// renaming or retyping these breaks that subclass.
        /// </summary>
        protected Sprite mc_stack;
        protected UserInterface.Components.TextBase tf_stack;
        protected Sprite mc_defaultBuff;

        public string IconPath
        {
            // RefreshIcon runs on every assignment, even when the path is unchanged. Each
            // InitializeBuff or UpdateBuffIcon call in HUDHealthBarBuff therefore triggers a
            // refresh.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._iconPath = value; this.RefreshIcon(); }
        }

        public global::Game.BuffType BuffType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int BuffStack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HUDChampionPortraitBuff()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshIcon()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshStackDisplay()
        {
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
