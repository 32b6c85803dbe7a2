/*
 * A map marker for one guild war opponent. Setters fill in the name, level, health bar, reward
 * bonus, tier frame and attack status, and OpponentData shows or removes a looping effect and the
 * under-attack icon using a small pool of VFX instances. While touched, the node scales itself
 * with tweens. A touch on the player holder starts a press tween and subscribes to stage move and
 * end events; these release or re-press as the finger leaves or re-enters the holder, and
 * unsubscribe when the touch ends. VfxManager has to be assigned before OpponentData can create an
 * effect.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
    using Game;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Media;
    using Ixtarex.Engine.UI.VFX;
    using System;
    using System.Collections.Generic;
    using UserInterface.Components;
    using UserInterface.Controls.FreemiumBar.Controls;
    using UserInterface.Managers;
    using UserInterface.Utilities;
    using static Ixtarex.Engine.UI.Animation.Tween;

    internal class GuildwarMapNode : ContainerBase, IVFXPlayable
    {
        /// <summary>
        /// Each tween field holds at most one live tween; the animation methods destroy the old
        /// tween and its opposite before starting a new one.
        /// </summary>
        private ITween tween_press;
        private ITween tween_release;
        private ITween tween_over;
        private ITween tween_out;
        /// <summary>
        /// True between a press and the matching release; it stops a new touch begin from pressing
        /// a second time.
        /// </summary>
        private bool TouchStarted;
        private bool isTouchValid;
        private bool animationEnabled;
        private int pressAnimationDuration;
        private int releaseAnimationDuration;
        private int overAnimationDuration;
        private int outAnimationDuration;
        private float pressAnimationScale;
        private float releaseAnimationScale;
        private Ixtarex.Engine.UI.VFX.VFXManager _vfxManager;
        private int _level;
        private bool _canBeAttacked;
        private GuildwarOpponentTier _opponentTier;
        private Ixtarex.Engine.UI.VFX.VFX selectedVFX;
        /// <summary>
        /// A pool of effect instances reused by OpponentData; an instance leaves the pool only when
        /// the opponent is cleared.
        /// </summary>
        private List<Ixtarex.Engine.UI.VFX.VFX> list_vfxInstances;
        private WorldDisplay mc_onIconVfxHolder;
        private Sprite mc_playerHolder;
        private ProgressBar cmp_playerLevel;
        private TextBase tf_playerLevel;
        private TextBase tf_playerName;
        private BattleRating mc_battleRating;
        private BitmapBase mc_status;
        private TextBase tf_bonusReward;
        private BitmapBase mc_underAttackIcon;

        public bool AnimationEnabled
        {
            set
            {
                this.animationEnabled = value;
                // Holder input follows the same flag, and the touch handlers below also return
                // early while it is false.
                if (this.mc_playerHolder != null)
                {
                    this.mc_playerHolder.MouseEnabled = value;
                }
            }
        }

        public int PressAnimationDuration
        {
            set
            {
                this.pressAnimationDuration = value;
            }
        }

        public int ReleaseAnimationDuration
        {
            set
            {
                this.releaseAnimationDuration = value;
            }
        }

        public int OverAnimationDuration
        {
            set
            {
                this.overAnimationDuration = value;
            }
        }

        public int OutAnimationDuration
        {
            set
            {
                this.outAnimationDuration = value;
            }
        }

        public float PressAnimationScale
        {
            set
            {
                this.pressAnimationScale = value;
            }
        }

        public float ReleaseAnimationScale
        {
            set
            {
                this.releaseAnimationScale = value;
            }
        }

        public VFXManager VfxManager
        {
            set
            {
                this._vfxManager = value;
                // The manager is handed to the battle rating again every time this is set.
                this.RefreshBattleRating();
            }
        }

        public string OpponentName
        {
            set
            {
                this.tf_playerName.Text = value;
            }
        }

        public int OpponentLevel
        {
            set
            {
                // Zero or negative levels are ignored and the previous text stays.
                if (value > 0)
                {
                    this._level = value;
                    this.tf_playerLevel.Text = value.ToString();
                }
            }
        }

        public PlayerProfileComponent.GuildwarOpponent OpponentData
        {
            set
            {
                // Clearing the opponent hides the icon and fully releases the current effect: it
                // is hidden, stopped, removed from the pool and disposed.
                if (value == null)
                {
                    this.IsUnderAttack = false;
                    this.mc_underAttackIcon.Visible = false;
                    if (this.selectedVFX != null)
                    {
                        this.selectedVFX.Hide();
                        this.selectedVFX.Stop();
                        this.list_vfxInstances.Remove(this.selectedVFX);
                        this.selectedVFX.Dispose();
                        this.selectedVFX = null;
                    }
                }
                else if (value.attackerId == null)
                {
                    // The current instance is kept. Otherwise an instance that is not running is
                    // reused. A new one is created only when the pool is empty or every instance
                    // is started, so repeated assignments do not keep adding effects.
                    if (this.selectedVFX == null && this.list_vfxInstances.Count >= 1)
                    {
                        for (int i = 0; i < this.list_vfxInstances.Count; i++)
                        {
                            if (!this.list_vfxInstances[i].IsStarted())
                            {
                                this.selectedVFX = this.list_vfxInstances[i];
                                break;
                            }
                        }
                    }
                    // A newly created instance is parented to mc_onIconVfxHolder. Position,
                    // quality and rotation are then applied whether the instance is new or reused.
                    if (this.selectedVFX == null)
                    {
                        this.selectedVFX = this._vfxManager.CreateVFX("MenusUI.swf", "assets_flash_vfx_SPfriendsVFX");
                        this.list_vfxInstances.Add(this.selectedVFX);
                        this.selectedVFX.Init(this.mc_onIconVfxHolder);
                        this.selectedVFX.AddToParent();
                    }
                    this.selectedVFX.SetPosition(1.300048828125f, 39.4501953125f);
                    this.selectedVFX.SetQuality(this._vfxManager.Quality);
                    this.selectedVFX.SetRotation(0f, 90f);
                    this.selectedVFX.Show();
                    // Starting only when idle avoids restarting an effect that is already playing.
                    if (!this.selectedVFX.IsStarted())
                    {
                        this.selectedVFX.Start();
                    }
                    this.IsUnderAttack = true;
                    this.mc_underAttackIcon.Visible = true;
                }
            }
        }

        public float OpponentHealth
        {
            set
            {
                // Health arrives on a 0 to 100 scale and the bar takes a fraction, so 45 becomes
                // 0.45; negative values are ignored.
                if (value >= 0f)
                {
                    this.cmp_playerLevel.Value = value / 100f;
                }
            }
        }

        public bool CanBeAttacked
        {
            set
            {
                // Acts only on a change; since the field starts false, setting false first leaves
                // the holder's alpha as it was.
                if (this._canBeAttacked != value)
                {
                    this._canBeAttacked = value;
                    this.mc_playerHolder.Alpha = value ? 1f : 0.6f;
                }
            }
        }

        public string RewardBonus
        {
            set
            {
                if (value == null)
                {
                    this.tf_bonusReward.Text = "???";
                    this.mc_status.Alpha = 0.5f;
                }
                else
                {
                    // Convert.ToSingle parses using the current culture and throws on text that is
                    // not a number; "12.5" shows as "+12.5%".
                    float num = Convert.ToSingle(value);
                    this.tf_bonusReward.Text = "+" + num + "%";
                    this.mc_status.Alpha = 1f;
                }
            }
        }

        public bool IsUnderAttack
        {
            set
            {
                this.mc_underAttackIcon.Visible = value;
            }
        }

        public GuildwarOpponentTier OpponentTier
        {
            get
            {
                return this._opponentTier;
            }
            internal set
            {
                this._opponentTier = value;
                // GOLD shows frame 1, SILVER frame 2 and any other tier frame 3.
                this.mc_status.GotoAndStop(value == GuildwarOpponentTier.GOLD ? 1 : value == GuildwarOpponentTier.SILVER ? 2 : 3);
            }
        }

        public GuildwarInfo.AttackState OpponentStatus
        {
            set
            {
                // The bar background is hidden first and only turned back on for EMPTY. WIN and
                // LOSE make the node unattackable and empty the bar, while every other state makes
                // it attackable. The win and lose icons each show only for their own state.
                this.cmp_playerLevel.backgroundAssetVisibility = false;
                if (value == GuildwarInfo.AttackState.WIN || value == GuildwarInfo.AttackState.LOSE)
                {
                    this.CanBeAttacked = false;
                    this.cmp_playerLevel.Value = 0f;
                }
                else
                {
                    this.CanBeAttacked = true;
                    this.cmp_playerLevel.backgroundAssetVisibility = value == GuildwarInfo.AttackState.EMPTY;
                }
                this.mc_playerHolder.GetChildByName("mc_winIcon").Visible = value == GuildwarInfo.AttackState.WIN;
                this.mc_playerHolder.GetChildByName("mc_loseIcon").Visible = value == GuildwarInfo.AttackState.LOSE;
            }
        }

        public GuildwarMapNode()
        {
            this.list_vfxInstances = new List<Ixtarex.Engine.UI.VFX.VFX>();
        }

        internal void RefreshBattleRating()
        {
            if (this._vfxManager != null)
            {
                // The manager's current side is saved, set to NONE while the battle rating takes
                // the manager, then restored. The battle rating is therefore set up with NONE,
                // while other users of the manager keep their side.
                Ixtarex.Engine.UI.VFX.VFXManager.SpriteHolderSide babySide = this._vfxManager.BabySide;
                this._vfxManager.SetBabySide(Ixtarex.Engine.UI.VFX.VFXManager.SpriteHolderSide.NONE);
                this.mc_battleRating.VfxManager = this._vfxManager;
                this._vfxManager.SetBabySide(babySide);
            }
        }

        protected override void RegisterEventListeners()
        {
            // Only touch begin and end are hooked here. Moves, and a touch that ends outside the
            // holder, come through the stage listeners added in TouchBeginHandler.
            if (this.mc_playerHolder != null)
            {
                this.mc_playerHolder.TouchBegin += this.TouchBeginHandler;
                this.mc_playerHolder.TouchEnd += this.TouchEndHandler;
            }
        }

        protected override void UnregisterEventListeners()
        {
            if (this.mc_playerHolder != null)
            {
                this.mc_playerHolder.TouchBegin -= this.TouchBeginHandler;
                this.mc_playerHolder.TouchEnd -= this.TouchEndHandler;
            }
        }

        private void OverAnimation()
        {
            if (this.tween_out != null)
            {
                this.tween_out.Destroy();
                this.tween_out = null;
            }
            if (this.tween_over != null)
            {
                this.tween_over.Destroy();
                this.tween_over = null;
            }
            // Back easing brings both scales to 1 over overAnimationDuration.
            this.tween_over = TweenFactory.CreateTween(TweenType.Back);
            this.tween_over.SetTarget(this);
            this.tween_over.Add<float>("scaleX", 1f, this.overAnimationDuration);
            this.tween_over.Add<float>("scaleY", 1f, this.overAnimationDuration);
            this.tween_over.Start();
        }

        private void OutAnimation()
        {
            if (this.tween_over != null)
            {
                this.tween_over.Destroy();
                this.tween_over = null;
            }
            if (this.tween_out != null)
            {
                this.tween_out.Destroy();
                this.tween_out = null;
            }
            this.tween_out = TweenFactory.CreateTween(TweenType.Back);
            this.tween_out.SetTarget(this);
            this.tween_out.Add<float>("scaleX", 1f, this.outAnimationDuration);
            this.tween_out.Add<float>("scaleY", 1f, this.outAnimationDuration);
            this.tween_out.Start();
        }

        private void PressAnimation()
        {
            this.TouchStarted = true;
            if (this.tween_release != null)
            {
                this.tween_release.Destroy();
                this.tween_release = null;
            }
            if (this.tween_press != null)
            {
                this.tween_press.Destroy();
                this.tween_press = null;
            }
            // Back easing moves both axes toward pressAnimationScale, so a scale of 0.9 shrinks
            // the node to 90 percent.
            this.tween_press = TweenFactory.CreateTween(TweenType.Back);
            this.tween_press.SetTarget(this);
            float pressDuration = (float)this.pressAnimationDuration;
            float pressScale = this.pressAnimationScale;
            this.tween_press.Add<float>("scaleX", pressScale, pressDuration, null);
            this.tween_press.Add<float>("scaleY", pressScale, pressDuration, null);
            this.tween_press.Start();
        }

        private void ReleaseAnimation()
        {
            this.TouchStarted = false;
            if (this.tween_press != null)
            {
                this.tween_press.Destroy();
                this.tween_press = null;
            }
            if (this.tween_release != null)
            {
                this.tween_release.Destroy();
                this.tween_release = null;
            }
            // Quadratic easing returns both scales to 1 over releaseAnimationDuration.
            this.tween_release = TweenFactory.CreateTween(TweenType.Quadratic);
            this.tween_release.SetTarget(this);
            float releaseAnimationDuration = (float)this.releaseAnimationDuration;
            this.tween_release.Add<float>("scaleX", 1f, releaseAnimationDuration, null);
            this.tween_release.Add<float>("scaleY", 1f, releaseAnimationDuration, null);
            this.tween_release.Start();
        }

        public override void Dispose()
        {
            if (this.tween_press != null)
            {
                this.tween_press.Destroy();
                this.tween_press = null;
            }
            if (this.tween_release != null)
            {
                this.tween_release.Destroy();
                this.tween_release = null;
            }
            if (this.tween_over != null)
            {
                this.tween_over.Destroy();
                this.tween_over = null;
            }
            if (this.tween_out != null)
            {
                this.tween_out.Destroy();
                this.tween_out = null;
            }
            // The effect holder is disposed along with the tweens before the base class cleans up.
            if (this.mc_onIconVfxHolder != null)
            {
                this.mc_onIconVfxHolder.Dispose();
                this.mc_onIconVfxHolder = null;
            }
            base.Dispose();
        }

        public void ReleaseVFX()
        {
        }

        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
        }

        private void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.animationEnabled)
            {
                this.OverAnimation();
            }
        }

        private void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.animationEnabled)
            {
                this.OutAnimation();
            }
        }

        private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // A touch begin that arrives while a press is already active is ignored.
            if (this.animationEnabled && !this.TouchStarted)
            {
                this.PressAnimation();
                this.isTouchValid = true;
                if (this.Stage != null)
                {
                    // These stage listeners follow the finger beyond the holder's bounds until the
                    // touch ends.
                    this.Stage.TouchMove += this.StageTouchMoveHandler;
                    this.Stage.TouchEnd += this.StageTouchEndHandler;
                }
            }
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.animationEnabled)
            {
                float stageX = touchEvent.LocationInStage.X;
                float stageY = touchEvent.LocationInStage.Y;
                // Hit testing uses stage coordinates: re-entering the holder presses again, and
                // leaving it releases and marks the touch invalid.
                if (this.mc_playerHolder.HitTestPoint(stageX, stageY))
                {
                    if (!this.TouchStarted)
                    {
                        this.PressAnimation();
                    }
                }
                else if (this.TouchStarted)
                {
                    this.ReleaseAnimation();
                    this.isTouchValid = false;
                }
            }
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.animationEnabled)
            {
                if (this.TouchStarted)
                {
                    this.isTouchValid = false;
                    this.ReleaseAnimation();
                }
                // The stage listeners are removed here or in TouchEndHandler, whichever runs, so
                // they do not pile up across touches.
                if (this.Stage != null)
                {
                    this.Stage.TouchMove -= this.StageTouchMoveHandler;
                    this.Stage.TouchEnd -= this.StageTouchEndHandler;
                }
            }
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Performs the same release and unsubscribe as the stage handler, for a touch that
            // ends on the holder itself.
            if (this.animationEnabled)
            {
                if (this.TouchStarted)
                {
                    this.isTouchValid = false;
                    this.ReleaseAnimation();
                }
                if (this.Stage != null)
                {
                    this.Stage.TouchMove -= this.StageTouchMoveHandler;
                    this.Stage.TouchEnd -= this.StageTouchEndHandler;
                }
            }
        }
    }
}
