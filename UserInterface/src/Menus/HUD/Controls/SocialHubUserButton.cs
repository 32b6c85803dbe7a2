/*
 * A control that shows a player's name, level, level progress and battle rating, and runs tweens
 * for press, release, over and out gestures. Each gesture has a private touch handler and a
 * protected animation method. The press and release tweens also have completion handlers. The
 * control keeps a player profile bridge and a profile update handler. Stage added and removed
 * handlers and both Destroy and an override of Dispose surround its lifetime.
 */
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using UserInterface.Managers;
using Game;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
	internal class SocialHubUserButton : Ixtarex.Engine.UI.Controls.Control, Ixtarex.Aspects.IFastAccess
    {
        protected ITween tween_press;
        protected ITween tween_release;
        protected ITween tween_over;
        protected ITween tween_out;
        /// <summary>
        /// A single token field for all four tween handles, not one token per tween.
        /// </summary>
        protected TweenCancellationToken _cancellationToken;
        private PlayerProfileBridge _playerProfileBridge;
        private bool AnimateOnMouseEvents;
        /// <summary>
        /// Scales are floats and durations are ints. Each is set through a write-only public
        /// property, so other code cannot read the settings back.
        /// </summary>
        private float _pressAnimationScale;
        private float _releaseAnimationScale;
        private int _pressAnimationDuration;
        private int _releaseAnimationDuration;
        private int _overAnimationDuration;
        private int _outAnimationDuration;

        private int _playerLevel;

        private Sprite mc_holder;
        private BitmapBase mc_background;
        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
        private ProgressBar cmp_playerLevel;
        private BattleRating mc_battleRating;

        public RootManager Root
        {
            get { return null; }
            // Protected, so only this class and its subclasses can assign Root.
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { }
        }

        public Rectangle? AnimationBounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float PressAnimationScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float ReleaseAnimationScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int PressAnimationDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int ReleaseAnimationDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int OverAnimationDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int OutAnimationDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public string PlayerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public string PlayerAvatar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int PlayerLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float PlayerLevelPercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int PlayerBattleRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialHubUserButton()
        {
        }

        /// <summary>
        /// Public and shaped like an EventHandler (object, EventArgs), so it can be subscribed
        /// directly to stage events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddedToStageHandler(object sender, System.EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Same (object, EventArgs) shape as the stage handlers, but private, so only this class
        /// can attach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileUpdateHandler(object sender, System.EventArgs args)
        {
        }

        /// <summary>
        /// Protected and not virtual, and separate from the public Dispose override. Subclasses can
        /// call it but cannot replace it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Destroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayerAvatarTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshProfileData()
        {
        }

        /// <summary>
        /// The four gesture handlers are private and take TouchEventArgs, so they can be attached
        /// only from within this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainUserButton_TouchOut(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainUserButton_TouchOver(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainUserButton_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainUserButton_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
        }

        /// <summary>
        /// The only virtual animation method. Subclasses may override ResetAnimation, but the
        /// press, release, over and out animations cannot be overridden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ResetAnimation()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PressAnimation()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ReleaseAnimation()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OverAnimation()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OutAnimation()
        {
        }

        /// <summary>
        /// Completion handlers exist only for the press and release tweens. The over and out tweens
        /// have none in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PressTweenCompleteHandler(ITween tween, object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseTweenCompleteHandler(ITween tween, object param)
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
