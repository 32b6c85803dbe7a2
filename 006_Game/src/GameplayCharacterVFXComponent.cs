using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Log = Ixtarex.Logs.Log;

namespace Game
{
    // Everything related to VFXs spawned by gameplay (abilities, hit reaction, death)
    [KeepInHeadlessMode(false)]
    [Component("Util/Gameplay Character VFX", false)]
    class GameplayCharacterVFXComponent : CharacterVFXComponent, IFastAccess
    {
        /// <summary>
        /// A VFX spawned at start and kept until UnspawnVFXs. The vfx object is excluded from
        /// templates.
        /// </summary>
        public class PermanentVFX : VFX
        {
            string name_;
            [TemplateIgnore]
            public GameObject vfx;
            bool wasEnable_;

            public string Name { get => name_; set => name_ = value; }
            public bool WasEnable { set => wasEnable_ = value; }
        }

        private List<PermanentVFX> permanentVFXs_ = null;
        [FileName("All", "*.tx")]
        public List<PermanentVFX> PermanentVFXs { set => permanentVFXs_ = ResourcesManager.CheckForUpdate(permanentVFXs_, value, false); }

        private List<VFXByEvent> vfxByEvents_ = null;
        [FileName("All", "*.tx")]
        public List<VFXByEvent> VFXByEvents { set => vfxByEvents_ = ResourcesManager.CheckForUpdate(vfxByEvents_, value); }

        private string deathVFX_;
        private bool deathVFXInWorldSpace_;
        private bool deathVFXUseAutomaticTemplateSelectionByElement_;
        private bool deathVFXUseAutomaticAwakenedTemplateSelection_;

        [FileName("All", "*.tx")]
        public string DeathVFX { set => deathVFX_ = ResourcesManager.CheckForUpdate(deathVFX_, value); }
        public bool DeathVFXInWorldSpace { set => deathVFXInWorldSpace_ = value; }
        public bool DeathVFXUseAutomaticTemplateSelectionByElement { set => deathVFXUseAutomaticTemplateSelectionByElement_ = value; }
        public bool DeathVFXUseAutomaticAwakenedTemplateSelection { set => deathVFXUseAutomaticAwakenedTemplateSelection_ = value; }

        [TemplateIgnore]
        [Browsable(false)]
        [PrePool(1, 4)]
        public string UsedDeathVFX { get; private set; }

        private string footstepVFX_;
        private bool footstepVFXForEachFeet_;
        private bool footstepVFXInWorldSpace_;
        private string footstepTrackName_;
        private bool footstepVFXUseAutomaticTemplateSelectionByElement_;
        private bool footstepVFXUseAutomaticAwakenedTemplateSelection_;
        private string leftFootstepEventName;
        private string rightFootstepEventName;
        private GameObject leftFoot;
        private GameObject rightFoot;

        [FileName("All", "*.tx")]
        public string FootstepVFX { set => footstepVFX_ = ResourcesManager.CheckForUpdate(footstepVFX_, value); }
        public bool FootstepVFXForEachFeet { set => footstepVFXForEachFeet_ = value; }
        public bool FootstepVFXInWorldSpace { set => footstepVFXInWorldSpace_ = value; }
        public string FootstepTrackName { set => footstepTrackName_ = value; }
        public bool FootstepVFXUseAutomaticTemplateSelectionByElement { set => footstepVFXUseAutomaticTemplateSelectionByElement_ = value; }
        public bool FootstepVFXUseAutomaticAwakenedTemplateSelection { set => footstepVFXUseAutomaticAwakenedTemplateSelection_ = value; }
        [TemplateIgnore]
        [Browsable(false)]
        [PrePool(2, 4)]
        public string UsedFootstepVFX { get; private set; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public string LeftFootstepEventName { set => leftFootstepEventName = value; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public GameObject LeftFoot { set => leftFoot = value; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public string RightFootstepEventName { set => rightFootstepEventName = value; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public GameObject RightFoot { set => rightFoot = value; }

        public CharacterFXComponent.ShouldPlayFootstepDelegate ShouldPlayFootstep;
        public CharacterFXComponent.ShouldEnableVFXDelegate ShouldEnableVFX;

        private LevelParametersComponent levelParameters;

        /// <summary>
        /// Resolved from the owner on every access, with no caching.
        /// </summary>
        protected override CharacterFXComponent.FXContext Context => ((GameObject)owner).GetComponent<GameplayCharacterVFXContextComponent>();

        protected override void OnCreate()
        {
            base.OnCreate();

            if (footstepVFX_ != null)
                UsedFootstepVFX = footstepVFX_.SplitFirstOff();
            if (deathVFX_ != null)
                UsedDeathVFX = deathVFX_.SplitFirstOff();

            isFootstepVFXInitialized = false;
        }

        // Initialization
        public override void OnStart()
        {
            isDeathVFXValid_ = true;
            base.OnStart();
            levelParameters = gameManager.GetComponent<LevelParametersComponent>();

            if (permanentVFXs_ != null)
            {
                foreach (var permanentVFX in permanentVFXs_)
                {
                    // Spawns when either object is missing. Both VFXGO and vfx are dereferenced
                    // without checks by the toggle methods, so they must be set before those
                    // methods are called.
                    if (permanentVFX.VFXGO == null || permanentVFX.vfx == null)
                        permanentVFX.Spawn(this.ct);
                    permanentVFX.WasEnable = false;
                }
            }

            GameObject.GetComponent<SkillMarkerComponent>(x => SkillLocationTargetedCallback(x));
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Once the character is dead, every discrete animation event except the
            // stunned-recovery one is dropped before the base class handles it.
            if (this.IsDead == true && e.EventName != EventNameAnimatedStunRecovery)
                return;

            base.OnMorphemeDiscreteEvent(sender, e);

            using (new ProfileMarker("GameplayCharacterVFXComponent.OnMorphemeDiscreteEvent"))
            {
                // Per-foot handling only takes events after the active priority-1 marker. When
                // per-foot is off, the else branch still plays event-bound VFX under the same
                // marker condition.
                if (footstepVFXForEachFeet_ == true && e.IsEventAfterActivePriority1Marker)
                {
                    bool isFootstepEvent = false;
                    bool isLeftFootstepEvent = e.EventName == leftFootstepEventName;
                    bool isRightFootstepEvent = e.EventName == rightFootstepEventName;

                    if (isLeftFootstepEvent == true || isRightFootstepEvent == true)
                    {
                        string state_name = this.GameObject.GetComponent<CharacterComponent>().TempAnimationState;
                        // A footstep needs a state other than Death or FallDead, no action playing
                        // and initialized footstep VFX. A null ShouldPlayFootstep counts as
                        // allowed because null != false.
                        if (state_name != "Death" && state_name != "FallDead" && this.NoActionPlayed == true && isFootstepVFXInitialized == true &&
                            ShouldPlayFootstep?.Invoke(this.GameObject, CharacterSide.None) != false)
                        {
                            TimeSlicingManager timeSlicingManager = gameManager.GetComponent<TimeSlicingManager>();

                            if (isLeftFootstepEvent == true && leftFoot != null)
                            {
                                // The delay is half the slicing interval scaled by Dt. An interval
                                // of 4 gives a delay of 2 * Dt.
                                float halfTimeSlicingInterval = timeSlicingManager.SlicingInterval / 2;
                                GetSingleVFX(ref usedFootstepVFX_).PlayAfterWithVariableIndependentDirection(
                                    this.ct,
                                    () => SelectFootstepVFX(UsedFootstepVFX, true),
                                    leftFoot,
                                    0,
                                    halfTimeSlicingInterval * Dt,
                                    gameManager.GetComponent<FootstepsVFXGrid>(),
                                    !footstepVFXInWorldSpace_,
                                    childrenScale_,
                                    leftFoot.transform.parent
                                    );
                            }
                            if (isRightFootstepEvent == true && rightFoot != null)
                            {
                                float halfTimeSlicingInterval = timeSlicingManager.SlicingInterval / 2;
                                GetSingleVFX(ref usedFootstepVFX_).PlayAfterWithVariableIndependentDirection(
                                    this.ct,
                                    () => SelectFootstepVFX(UsedFootstepVFX, true),
                                    rightFoot,
                                    0,
                                    halfTimeSlicingInterval * Dt,
                                    gameManager.GetComponent<FootstepsVFXGrid>(),
                                    !footstepVFXInWorldSpace_,
                                    childrenScale_,
                                    rightFoot.transform.parent
                                    );
                            }

                            // Set once the checks above pass, even when neither foot object is
                            // assigned. This flag is what lets the VFXByEvent loop below play
                            // every entry.
                            isFootstepEvent = true;
                        }
                    }

                    if (vfxByEvents_ != null)
                    {
                        foreach (var vfxByEvent in vfxByEvents_)
                        {
                            // An entry is skipped only when it is not footstep-bound, no footstep
                            // was played and its name or enter kind differs. So after a played
                            // footstep every entry plays, and footstep-bound entries play on every
                            // event that reaches this loop.
                            if (vfxByEvent.PlayOnFootStep == false && isFootstepEvent == false &&
                                (vfxByEvent.EventName != e.EventName || vfxByEvent.PlayOnEnter && !e.IsEventEnter || !vfxByEvent.PlayOnEnter && e.IsEventEnter))
                                continue;
                            vfxByEvent.Play(this.ct);
                        }
                    }
                }
                else if (e.IsEventAfterActivePriority1Marker == true && vfxByEvents_ != null)
                {
                    foreach (var vfxByEvent in vfxByEvents_)
                    {
                        // Footstep-bound entries never play when per-foot footsteps are off.
                        if (vfxByEvent.PlayOnFootStep == true)
                            continue;
                        // PlayOnEnter must agree with IsEventEnter: enter entries fire only on
                        // enter events, the others only on non-enter events.
                        if (vfxByEvent.EventName != e.EventName ||
                            (vfxByEvent.PlayOnEnter && !e.IsEventEnter || !vfxByEvent.PlayOnEnter && e.IsEventEnter))
                            continue;
                        vfxByEvent.Play(this.ct);
                    }
                }
            }
        }

        /// <summary>
        /// Every entry whose Name matches is toggled, duplicates included; an unknown name does
        /// nothing. Renderers and particle emitters are switched on both VFXGO and vfx.
        /// </summary>
        public void TogglePermanentVFX(string name, bool enable)
        {
            if (permanentVFXs_ == null)
                return;
            foreach (var permanentVFX in permanentVFXs_)
            {
                if (permanentVFX.Name != name)
                    continue;
                var rendererComponents = permanentVFX.VFXGO.GetComponents<RendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.IsEnabled = enable;
                var particlePlaneEmitters = permanentVFX.VFXGO.GetComponents<ParticlePlaneEmitter>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.IsEnabled = enable;
                rendererComponents = permanentVFX.vfx.GetComponents<RendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.IsEnabled = enable;
                particlePlaneEmitters = permanentVFX.vfx.GetComponents<ParticlePlaneEmitter>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.IsEnabled = enable;
            }
        }

        /// <summary>
        /// Same as TogglePermanentVFX but for every entry regardless of name.
        /// </summary>
        public void ToggleAllPermanentVFX(bool enable)
        {
            if (permanentVFXs_ == null)
                return;
            foreach (var permanentVFX in permanentVFXs_)
            {
                var rendererComponents = permanentVFX.VFXGO.GetComponents<RendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.IsEnabled = enable;
                var particlePlaneEmitters = permanentVFX.VFXGO.GetComponents<ParticlePlaneEmitter>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.IsEnabled = enable;
                rendererComponents = permanentVFX.vfx.GetComponents<RendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.IsEnabled = enable;
                particlePlaneEmitters = permanentVFX.vfx.GetComponents<ParticlePlaneEmitter>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.IsEnabled = enable;
            }
        }

        // Play death vfx on player death and enemy death
        public void OnCharacterDeath(CharacterRole role)
        {
            // Any "$" in the template name becomes the element name, with Element.None mapped to
            // "Fire", so "Death_$" with Water gives "Death_Water". The suffix is "Normal" or
            // "Awakened", or "" when awakened selection is off. A null ShouldEnableVFX counts as
            // enabled.
            PlayDeathVFX(ct, deathVFXUseAutomaticTemplateSelectionByElement_ ? UsedDeathVFX.Replace("$", characterElement == Element.None ? "Fire" : characterElement.ToString()) : UsedDeathVFX,
                deathVFXUseAutomaticAwakenedTemplateSelection_ == true ? (isAwakened == false ? "Normal" : "Awakened") : "", ShouldEnableVFX?.Invoke(this.GameObject, CharacterSide.None) != false);
        }

        // Manage element and awakening VFX modifications
        public void SetElementAndAwakening(Element element, bool awakened)
        {
            // This must be computed before the fields are overwritten; afterwards both comparisons
            // would always be equal.
            bool elementChanged = element != characterElement || awakened != isAwakened;

            // Set the element and awakened state
            characterElement = element;
            isAwakened = awakened;

            // Both resets run on every call, even when element and awakened state are unchanged.
            OnDeathVFXReset();
            OnFootstepVFXReset();

            // SetupVFXs is skipped only when nothing changed and by exists with IsSpawning true.
            if (elementChanged || (by == null || by.IsSpawning == false))
                SetupVFXs();
        }

        protected override void UnspawnVFXs()
        {
            base.UnspawnVFXs();
            if (permanentVFXs_ != null)
            {
                foreach (var permanentVFX in permanentVFXs_)
                {
                    // WasEnable is cleared before unspawning, as in OnStart, so a later spawn
                    // starts from the disabled state.
                    permanentVFX.WasEnable = false;
                    permanentVFX.Unspawn();
                }
            }
        }

        /// <summary>
        /// Deliberately empty: this component does no per-event setup on spawned event VFX.
        /// </summary>
        protected override void SetupVFXByEvent(VFXByEvent vfxByEvent, GameObject vfxGO) { }

        /// <summary>
        /// Because this is async void, the caller cannot await it or observe exceptions from the
        /// awaited call.
        /// </summary>
        async void SkillLocationTargetedCallback(SkillMarkerComponent skillMarkers)
        {
            await skillMarkers.OnLocationTargetedChangedAsync(this.ct, isTargetPlayerAura_ == true);
        }

        #region Fast Access
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
