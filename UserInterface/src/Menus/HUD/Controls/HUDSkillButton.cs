/*
 * Extends the joystick button into a HUD skill button, passing the owning HUD to the base
 * constructor. The skill button id, skill id and disabled flag are kept in backing fields and read
 * back unchanged. The zones, channelling bar and cooldown ratio can be read by anyone but assigned
 * only inside the class. A tap first runs the base tap handling, then reports through the
 * inherited DispatchUpdateEvent, so JoystickChange subscribers hear of it.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Aspects;

using Ixtarex.Engine.UI.Flash.Geom;

using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;

using UserInterface.Utilities;
using UserInterface.Components;

using Game;
using UserInterface.Controls.CommonButtons;
using static Game.HudGamepadComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
	public partial class HUDSkillButton : HUDJoystickButton, IFastAccess
	{
        /// <summary>
        /// Takes the owning HUD, as HUDJoystickButton does.
        /// </summary>
        public HUDSkillButton(HUD hud)
            : base(hud)
        {
        }

        /// <summary>
        /// With private setters, outside code can read these but never assign them; they stay null
        /// until this class sets them.
        /// </summary>
        public HUDDragZone CancelZone { get; private set; }
        public HUDDragZone AILockZone { get; private set; }
        public ProgressBar ChannelingProgressBar { get; private set; }

        /// <summary>
        /// A plain pass-through to _skillButtonId with no check or change notice; before any set it
        /// reads as the enum's default value.
        /// </summary>
        public HudSkillButtonId SkillButtonId
        {
            get
            {
                return _skillButtonId;
            }
            set
            {
                _skillButtonId = value;
            }
        }

        private HudSkillButtonId _skillButtonId;

        public bool IsDirectionalButton
        {
            set
            {

            }
        }

        public bool IsNormalAttack
        {
            set
            {

            }
        }

        /// <summary>
        /// The value is stored as given, so null or an empty string is kept as is; before the first
        /// set it reads null.
        /// </summary>
        public string SkillID
        {
            get
            {
                return _skillID;
            }
            set
            {
                _skillID = value;
            }
        }

        private string _skillID;

        public SkillData SkillData
        {
            set
            {

            }
        }

        public bool IsAutoAttackUsed
        {
            set
            {

            }
        }

        public bool IsOverLock
        {
            set
            {

            }
        }

        public bool IsAILockedAtTouchBegin
        {
            set
            {

            }
        }

        public bool IsAILocked
        {
            set
            {

            }
        }

        /// <summary>
        /// Reads back whatever was last set; it is false until then, because the field starts at
        /// its default.
        /// </summary>
        public bool IsSkillDisabled
        {
            get
            {
                return _isSkillDisabled;
            }
            set
            {
                _isSkillDisabled = value;
            }
        }

        private bool _isSkillDisabled;

        public bool IsUltimate
        {
            set
            {

            }
        }

        public bool IsCancelling
        {
            set
            {

            }
        }

        public bool IsOverCancel
        {
            set
            {

            }
        }

        public bool IsIconUpToDate
        {
            set
            {

            }
        }

        public Element SkillElement
        {
            set
            {

            }
        }

        public bool IsSkillTinted
        {
            set
            {

            }
        }

        public string SkillIcon
        {
            set
            {

            }
        }

        /// <summary>
        /// This is the only virtual property declared here, so a subclass may override its setter.
        /// </summary>
        public virtual int CooldownTime
        {
            set
            {

            }
        }

        public string DefaultSkillIcon
        {
            set
            {

            }
        }

        public float Cooldown
        {
            set
            {

            }
        }

        /// <summary>
        /// An auto-property starting at 0 that only code inside this class can write. The public
        /// SetCooldownRemainingRatio takes a ratio together with a character-switch flag.
        /// </summary>
        public float CooldownRemainingRatio { get; private set; }

        public void SetCooldownRemainingRatio(float ratio, bool characterSwitch)
        {

        }

        public float MulticastDelayRemainingRatio
        {
            set
            {

            }
        }

        public float ChannelingRemainingRatio
        {
            set
            {

            }
        }

        public int ChargeCount
        {
            set
            {

            }
        }

        public int CurrentChargeCount
        {
            set
            {

            }
        }

        public SkillComponent.Type SkillType
        {
            set
            {

            }
        }

        public float ChannelingPercent
        {
            set
            {

            }
        }

        public float PulseInitialScale
        {
            set
            {

            }
        }

        public float PulseFinalScale
        {
            set
            {

            }
        }

        public float PulseDuration
        {
            set
            {

            }
        }

        public float PulseFadeStart
        {
            set
            {

            }
        }

        public bool IsCharacterSwitching
        {
            set
            {

            }
        }

        public List<DirectTargetingCharacter> DirectTargets
        {
            set
            {

            }
        }

        public Dictionary<float, HUDSkillButtonDirectTarget> DirectTargetsCoordinates
        {
            set
            {

            }
        }

        public HUDSkillButtonDirectTarget SelectedDirectTarget
        {
            set
            {

            }
        }

        /// <summary>
        /// Internal, so only code in the same assembly can set it, unlike the public flags around
        /// it.
        /// </summary>
        internal bool IsPlayerInDeath
        {
            set
            {

            }
        }

        public event SkillDetailEvent DisplaySkillDetail
        {
            add
            {

            }
            remove
            {

            }
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Overrides the base Clear. Like every other override below except TouchTapHandler, it
        /// does not call the base method, so only what this body does takes place.
        /// </summary>
        public override void Clear()
        {

        }

        protected override void CreateDragZone()
        {

        }

        protected override void CreateIndicator()
        {

        }

        protected override void CreateHandle()
        {

        }

        /// <summary>
        /// dt arrives by reference, so any change made to it here reaches the caller's variable.
        /// </summary>
        public override void Advance(ref TimeSpan dt)
        {

        }

        /// <summary>
        /// The base handler runs before the event is raised, so whatever it does to the button is
        /// already in place when subscribers see the zero-offset event. With no subscribers, the
        /// dispatch does nothing.
        /// </summary>
        protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            base.TouchTapHandler(sender, touchEvent);
            // A tap lets the skill go at once, its handle at the button's centre.
            DispatchUpdateEvent(new JoystickEventArgs(Vector2.Zero, false));
        }

        private void OnTouchHold(object param)
        {

        }

        /// <summary>
        /// Protected but not virtual, so subclasses can call it or attach it as a handler but
        /// cannot replace it.
        /// </summary>
        protected void TouchHoldTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        public override void ReleaseHandle()
        {

        }

        private void CancelTouchOverHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void CancelTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void UpdatePosition(TouchEventArgs touchEvent)
        {

        }

        private void RefreshCancelVisuals()
        {

        }

        public void RefreshCancelDisplay()
        {

        }

        private void AILockTouchOverHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void AILockTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void RefreshLockVisuals()
        {

        }

        private void RefreshAILockDisplay()
        {

        }

        private void ClearCharges()
        {

        }

        private void DrawCharges()
        {

        }

        private void RefreshTypeDisplay()
        {

        }

        public void Pulse()
        {

        }

        private void PulseExpandCompleteHandler(ITween tween, object param)
        {

        }

        private void PulseFadeCompleteHandler(ITween tween, object param)
        {

        }

        private void OnCooldownEnd()
        {

        }

        /// <summary>
        /// param defaults to null, so this can be called with no argument or handed over where a
        /// single-object callback is expected; the same holds for ShowAutoAttackUsed.
        /// </summary>
        private void RemoveCooldownEndVFX(object param = null)
        {

        }

        private void ShowAutoAttackUsed(object param = null)
        {

        }

        public void HideAutoAttackUsed()
        {

        }

        private void RefreshChannelingDisplay()
        {

        }

        private void RefreshUltimateDisplay()
        {

        }

        public void AddCancelZone(HUDDragZone cancelZone)
        {

        }

        public void AddAILockZone(HUDDragZone aiLockZone)
        {

        }

        public void RemoveAILockZone()
        {

        }

        public void AddChannelingProgressBar(ProgressBar channelingProgressBar)
        {

        }

        /// <summary>
        /// force defaults to false, so calling CancelAndRelease() with no argument makes the
        /// non-forced call.
        /// </summary>
        public void CancelAndRelease(bool force = false)
        {

        }

        public void InitDirectTargets(List<DirectTargetingCharacter> targets)
        {

        }

        private void AddDirectTarget(int index)
        {

        }

        private void UpdateDirectTargets()
        {

        }

        /// <summary>
        /// Declared virtual, so a subclass can replace it; every other public method first declared
        /// in this class is non-virtual.
        /// </summary>
        public virtual void UpdateSkillVFX(MeterComponent meterComponent, int numberOfFillsToDisplayHUDVFX)
        {

        }

        private void VfxMeterFilledEventHandler(object sender, AnimatorEventArgs e)
        {

        }

        public void ClearSkillVFX()
        {

        }

        /// <summary>
        /// An explicit implementation, reachable only through an IFastAccess reference and not
        /// through a HUDSkillButton variable.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
