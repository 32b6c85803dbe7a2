/*
 * Presents a level-up pop-up. Init records the current and previous level and writes the
 * experience gained against the total into tf_xp. It shows the skill-tree marker only when the
 * tree was locked and a level was gained, and it sets the flag that LevelUpReady's awaiter reads.
 * A caller can hook one end callback to PopUpClosed through LevelUpEndCallback, and can hide the
 * pop-up first with WaitForBingoRewardAnimation. When a particle tween finishes, its handler drops
 * the tween and its target from list_tweens and list_particles, passes the tween to
 * OnTweenFinishedHandler, then takes a child out of mc_particleHolder by position.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using Game;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.LevelUp
{
    public class LevelUpPopUp : PopUpMenu, IVFXPlayable
    {
        [System.ComponentModel.Category("_DELAY_FOR_PARTICLE_")]
        public int _DELAY_FOR_PARTICLE_
        {
            set 
            {
            }
        }

        [System.ComponentModel.Category("_DELAY_FOR_RING_")]
        public int _DELAY_FOR_RING_
        {
            set 
            {
            }
        }

        [System.ComponentModel.Category("_DELAY_FOR_CENTRE_FLASH_")]
        public int _DELAY_FOR_CENTRE_FLASH_
        {
            set 
            {
            }
        }

        [System.ComponentModel.Category("_DELAY_FOR_BG_FLASH_")]
        public int _DELAY_FOR_BG_FLASH_
        {
            set 
            {
            }
        }

        [System.ComponentModel.Category("_DELAY_FOR_REWARD_")]
        public int _DELAY_FOR_REWARD_
        {
            set 
            {
            }
        }

        [System.ComponentModel.Category("_DELAY_FOR_LEVEL_")]
        public int _DELAY_FOR_LEVEL_
        {
            set 
            {
            }
        }

        public LevelUpVO LevelUpVO
        {
            set 
            {
            }
        }

        public SimpleButton CloseButton { get; private set; }
        
        private VFXManager _vfxManager;
        public VFXManager VfxManager
        {
            set 
            {
            }
        }

        public bool AnimateBlocker
        {
            set 
            {
            }
        }

        private int delayForParticle;
        private int delayForRing;
        private int delayForCentreFlash;
        private int delayForBgFlash;
        private int delayForReward;
        private int delayForLevel;

        /// <summary>
        /// Built fresh by each Init call from the current and previous level only, so a second Init
        /// replaces it.
        /// </summary>
        private LevelUpVO _levelUpVO;

        private int secondsToReplay;
        private TweenLite tick_timer;
        private bool autoReplayEnabled;

        //-- component members
        private BitmapBase mc_background;
        private BitmapBase mc_rewardBg;
        private BitmapBase mc_rewardBgMid;
        private BitmapBase mc_rewardBgTop;
        private BitmapBase mc_centerFlash;

        private Sprite mc_centerFlashHolder;
        private Sprite mc_particleHolder;
        private Sprite mc_rewardHolder;
        /// <summary>
        /// Each particle fade handler removes the finished tween's target from this list and the
        /// tween itself from list_tweens, keeping the two in step.
        /// </summary>
        private List<BitmapBase> list_particles;
        private List<TweenMax> list_tweens;

        private TextBase tf_autoReplayTime;

        private Sprite mc_levelUpLabelHolder;
        private Sprite mc_levelUpValueHolder;
        private Sprite mc_levelUpValueTopHolder;
        private TextBase tf_levelUpLabelBase;
        private TextBase tf_levelUpLabelTop;
        private TextBase tf_levelUpValueBase;
        private TextBase tf_levelUpValueTop;
        private TextBase tf_desc;
        private Sprite mc_btnHolder;
        private TweenMax tween_centerFlash;

        private WorldDisplay mc_vfxHolder;
        private List<VFX> list_vfxInstances;
        //-- component members

        public event TouchEventHandler BackKeyPressed;
        public event TouchEventHandler PopUpClosed;

        public LevelUpPopUp()
        {
        }

        /// <summary>
        /// Whether the pop-up has a level-up to show (the one Init was given).
        /// </summary>
        private bool _isLevelingUp;

        /// <summary>
        /// Waited for while the pop-up has a level-up to show.
        /// </summary>
        public DeferredAwaiter LevelUpReady
        {
            // Each read builds a new awaiter whose lambda captures this instance. It checks
            // _isLevelingUp as it stands when evaluated, not as it was when the property was read.
            get { return new DeferredAwaiter(() => _isLevelingUp); }
        }

        /// <summary>
        /// The level-up the pop-up is to show: the level reached from the one before, the experience
        /// the fight gave of the player's, over the screen that shows it; whether the skill tree was
        /// locked before and whether the level changed at all.
        /// </summary>
        public void Init(int currentLevel, int prevLevel, int totalXP, int awardedXP, IVFXPlayable owner, bool wasSkillTreeLocked, bool leveledUp)
        {
            // Only the two levels go into the value object; the experience figures and the flags
            // are not stored in it.
            _levelUpVO = new LevelUpVO { CurrentLevel = currentLevel, PrevLevel = prevLevel };
            // Init also runs when leveledUp is false: the text still fills in, and LevelUpReady
            // then reads false.
            _isLevelingUp = leveledUp;
            // For example, awardedXP 120 and totalXP 3400 give "+120 / 3400". The null-conditional
            // skips the write when GetElement returns null.
            GetElement<TextBase>("tf_xp")?.SetText("+" + awardedXP + " / " + totalXP);
            // Visible only when both flags are true. A locked tree with leveledUp false, or
            // leveledUp with an already open tree, leaves the marker hidden.
            GetElement<Sprite>("mc_skillTreeUnlocked")?.SetVisible(wasSkillTreeLocked && leveledUp);
        }

        private TouchEventHandler levelUpEndCallback;

        /// <summary>
        /// Called when the pop-up is closed (PopUpClosed); null stops it.
        /// </summary>
        public TouchEventHandler LevelUpEndCallback
        {
            set
            {
                // The previous handler comes off PopUpClosed before the new one is stored.
                // Repeated sets therefore leave only the latest handler subscribed through this
                // setter instead of stacking them.
                if (levelUpEndCallback != null) PopUpClosed -= levelUpEndCallback;
                levelUpEndCallback = value;
                // Setting null only unsubscribes; nothing new is attached.
                if (value != null) PopUpClosed += value;
            }
        }

        /// <summary>
        /// The pop-up stays hidden while a journal bingo reward animation lands; Show brings it up after.
        /// </summary>
        public void WaitForBingoRewardAnimation()
        {
            // Only visibility changes here; no data, tween or listener is touched.
            Visible = false;
        }

        protected override void Init()
        {

        }

        protected override void Destroy()
        {

        }

        protected override void RegisterFocusedListeners()
        {

        }


        protected override void UnregisterFocusedListeners()
        {

        }


        public override void Show()
        {

        }

        public override void Hide()
        {

        }

        private void RewardItemDataHandler(Object sender, ListViewItemEventArgs e)
        {

        }

        private void ConfirmBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {

        }

        public void PlayAnimation()
        {

        }

        public override void OnBackKeyPress()
        {

        }

        private void PlaySignature1() 
        {
        }

        private void PlayBackgroundFlash()
        {
        }

        private void PlayReward()
        {
        }

        private void PlayLevelFlash()
        {
        }

        private void ShowButton()
        {
        }

        private void RefreshData()
        {

        }

        public void PlayVFX(string filename, float posX = 0.0f, float posY = 0.0f, float scale = 100.0f, float rotationX = 0.0f, float rotationY = 0.0f, VFXManager vfxManager = null)
        {
        }

        public void ReleaseVFX()
        {
        }

        private void OnTimerUpdateHandler(ITween tween, Object param)
        {
        }

        private void OnTimerFinishHandler(ITween tween, Object param)
        {
        }

        private void OnParticlesFadeInFinishHandler(ITween tween, Object param)
        {
            // The cast assumes the tween is a TweenMax and throws otherwise. Its Target is then
            // removed from list_particles by reference.
            list_particles.Remove(((TweenMax)tween).Target as BitmapBase);
            list_tweens.Remove(tween as TweenMax);
            // Shared end-of-tween handling runs while the lists already exclude this particle and
            // before the holder loses a child.
            OnTweenFinishedHandler(tween, param);
            // Removes the holder's first child by position, not the tween's target, so which
            // bitmap goes depends on the holder's child order at this moment.
            mc_particleHolder.RemoveChild(mc_particleHolder.GetChildAt(0));
        }

        private void OnParticlesFadeOutFinishHandler(ITween tween, Object param)
        {
            // Same bookkeeping as the fade-in handler: the target leaves list_particles and the
            // tween leaves list_tweens.
            list_particles.Remove(((TweenMax)tween).Target as BitmapBase);
            list_tweens.Remove(tween as TweenMax);
            OnTweenFinishedHandler(tween, param);
            // Here the holder's second child, at index 1, is removed by position rather than the
            // tween's target.
            mc_particleHolder.RemoveChild(mc_particleHolder.GetChildAt(1));
        }

        private void OnVFXFinishCallback(ITween tween, Object param)
        {
        }

        private void OnTweenFinishedHandler(ITween tween, object param)
        {
        }
    }
}
