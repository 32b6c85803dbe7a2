/*
 * Plays a board-unlock visual effect inside a sprite that disposes itself. ShowUnlockAnimation
 * fetches the effect holder from the display list and shows an input blocker over the menu. When
 * the animator reports the FINISH_ANIMATION clip end, the blocker is hidden and both the holder
 * and this sprite are disposed. Removal from the stage also disposes the sprite. The debug setters
 * only store timing values in fields.
 */
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Utilities;
using static UserInterface.Components.TextBase;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    internal class UnlockBoardVfx : Sprite, IFastAccess
    {
        #region Delegates
        public delegate void VfxFinishedDelegate();
        #endregion
        #region Components
        private WorldDisplay mc_unlockVfxHolder;
        /// <summary>
        /// Kept visible from ShowUnlockAnimation until the finish clip ends, so touches cannot
        /// reach the menu during the effect.
        /// </summary>
        private Sprite mc_inputBlocker;
        private Sprite mc_iconHolder;
        #endregion

        #region Attributes
        private VfxFinishedDelegate _finishedVfxAnimation;

        /// <summary>
        /// Written only by the Debug setters.
        /// </summary>
        private int _iconshowDelay;
        private int _boardCompleteTime;
        private int _iconMov1Delay;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion

        #region Setters&Getters
        public VfxFinishedDelegate FinishedVfxAnimation
        {
            set
            {
                Log.Assert(value != null);
                _finishedVfxAnimation = value;
            }
        }

        public int DebugIconShowDelay
        {
            set
            {
                _iconshowDelay = value;
            }
        }

        public int DebugBoardCompleteTime
        {
            set
            {
                _boardCompleteTime = value;
            }
        }

        public int DebugIconMov1Delay
        {
            set
            {
                _iconMov1Delay = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hooked in the constructor so the sprite disposes itself whenever it leaves the stage,
        /// whether or not the effect finished.
        /// </summary>
        public UnlockBoardVfx()
        {
           RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            Dispose();
        }

        public async void ShowUnlockAnimation(string icon)
        {
            // The holder is looked up on each call, so OnClipEndHandler disposes the one from the
            // latest call.
            mc_unlockVfxHolder =
                GetAS3Member<WorldDisplay>(
                    UIConstants.MC_UMLOCKVFXHOLDER);
            mc_inputBlocker.Visible = true;
        }

        private void OnClipEndHandler(object sender, AnimatorEventArgs e)
        {
            // Only the FINISH_ANIMATION clip is acted on; every other clip name falls through the
            // switch untouched.
            switch (e.Name)
            {
                case UIConstants.FINISH_ANIMATION:
                    mc_inputBlocker.Visible = false;
                    mc_unlockVfxHolder.Dispose();
                    // The holder is disposed before the sprite that contains it.
                    Dispose();
                    break;
            }
        }

        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            Log.Assert(__FastAccessMap.ContainsKey(new FastTokenKey(token, level)) == true);
            FastAccessBridge.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], value);
        }
        #endregion
    }
}
