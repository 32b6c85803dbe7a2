/*
 * Animates a change in battle rating on a badge. Callers set the old and current ratings, ShowPlus
 * and a VFX manager through write-only setters, then call ShowAnimation, which reads those values
 * at that moment. In plus mode the new value appears at once and ShowAnimation does not end the
 * badge itself. Otherwise the badge is enlarged showing the old value, plays a sound, and waits
 * for one tap that shows the new value, restores the scale and ends. Ending always goes through
 * EndAnimation's deferred call, which hides the badge and releases any effect.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using UserInterface.Controls.FreemiumBar.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// Badge animating a battle rating change. Child fields are set by InitSymbols.
    /// </summary>
    class BattleRatingUpgrade : ContainerBase, IFastAccess
	{
        /// <summary>
        /// Only read by ShowAnimation, so set this before calling it.
        /// </summary>
        public int oldBattleRating
        {
            set { _oldBattleRating = value; }
        }

        public int currentBattleRating
        {
            set { _currentBattleRating = value; }
        }

        public bool ShowPlus
        {
            set { _showPlus = value; }
        }

        protected VFXManager _vfxManager;
        public VFXManager VfxManager
        {
            set { _vfxManager = value; }
        }

        private int _oldBattleRating;
        private int _currentBattleRating;

        private bool _showPlus;

        private BattleRating mc_BattleRating;
        private WorldDisplay mc_vfxHolder;
        private VFX vfx_instance;

        public BattleRatingUpgrade()
        {
            // Called in the constructor so the child fields are bound before Init or ShowAnimation
            // use them.
            InitSymbols();
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        public void ShowAnimation()
        {
                {
                    mc_BattleRating.ShowPlus = _showPlus;

                    // Plus style shows the new value at once and needs no tap.
                    if (_showPlus)
                    {
                        mc_BattleRating.BattleRatingAmount = _currentBattleRating;
                    }
                    else if (_oldBattleRating != _currentBattleRating)
                    {
                        // The enlarged scale marks a change still waiting for a tap, and
                        // TouchBeginHandler sets it back to 1.
                        mc_BattleRating.ScaleX = 1.5f;
                        mc_BattleRating.ScaleY = 1.5f;

                        mc_BattleRating.TouchBegin += TouchBeginHandler;
                        // For example, with old 1200 and current 1350, the badge shows 1200
                        // enlarged until tapped, then 1350 at normal size.
                        mc_BattleRating.BattleRatingAmount = _oldBattleRating;
                        Ixtarex.Engine.VoxManager.PlaySound("sfx_profile_ui_stat_changed");
                    }
                    else
                    {
                        // An unchanged rating has nothing to animate, so the badge hides straight
                        // away.
                        EndAnimation();
                    }
                }
        }

        private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // The listener is removed first so only one tap is handled.
            mc_BattleRating.TouchBegin -= TouchBeginHandler;
            mc_BattleRating.BattleRatingAmount = _currentBattleRating;
            mc_BattleRating.ScaleX = 1f;
            mc_BattleRating.ScaleY = 1f;
            ReleaseVFX();

            // The badge then ends.
            EndAnimation();
        }

        /// <summary>
        /// Nulling the field makes repeat calls no-ops.
        /// </summary>
        public void ReleaseVFX()
        {
            if (vfx_instance != null)
            {
                // The effect is stopped before it is handed back for release.
                vfx_instance.Stop();
                VFXManager.Release(vfx_instance);
                vfx_instance = null;
            }
        }

        public void EndAnimation()
        {
            // A zero delay defers hiding to FastAction instead of doing it inside the current
            // callback.
            DelayedCall(0f, delegate(object param) { RemoveNotification(param); });
        }

        private void RemoveNotification(object param)
        {
            // After a tap has already released the effect, this ReleaseVFX call does nothing.
            Hide();
            ReleaseVFX();
        }

        /// <summary>
        /// A finished tween ends the badge by the same deferred path as a tap.
        /// </summary>
        void TweenCompleteHandler(ITween t, object parameter)
        {
            EndAnimation();
        }

        #region Fast Access Code
        /// <summary>
        /// No fast-access fields exist here, so every token and level is ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                default: break;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
