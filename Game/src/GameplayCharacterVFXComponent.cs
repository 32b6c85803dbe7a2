using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Aspects;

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

            /// <summary>
            /// The effect object spawned under the character, null until Spawn.
            /// </summary>
            [TemplateIgnore]
            public GameObject VFXGO { get; private set; }

            /// <summary>
            /// Spawns the effect under the owner, unless cancelled; vfx is the spawned object too
            /// when it was not set.
            /// </summary>
            public void Spawn(GameObject owner, CancellationToken ct)
            {
                if (ct.IsCancellationRequested)
                    return;
                VFXGO = SpawnExternal(owner, false, new List<GameObject>(), Element.Count, false, null, false);
                if (vfx == null)
                    vfx = VFXGO;
            }

            /// <summary>
            /// Destroys the spawned effect and forgets it.
            /// </summary>
            public void Unspawn()
            {
                if (vfx != null && vfx != VFXGO)
                    vfx.Destroy();
                if (VFXGO != null)
                    VFXGO.Destroy();
                VFXGO = null;
                vfx = null;
            }
        }

        private List<PermanentVFX> permanentVFXs_ = null;
        [FileName("All", "*.tx")]
        public List<PermanentVFX> PermanentVFXs { set => permanentVFXs_ = value; }

        private List<VFXByEvent> vfxByEvents_ = null;
        [FileName("All", "*.tx")]
        public List<VFXByEvent> VFXByEvents { set => vfxByEvents_ = value; }

        private string deathVFX_;
        private bool deathVFXInWorldSpace_;
        private bool deathVFXUseAutomaticTemplateSelectionByElement_;
        private bool deathVFXUseAutomaticAwakenedTemplateSelection_;

        [FileName("All", "*.tx")]
        public string DeathVFX { set => deathVFX_ = value; }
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
        public string FootstepVFX { set => footstepVFX_ = value; }
        public bool FootstepVFXForEachFeet { set => footstepVFXForEachFeet_ = value; }
        public bool FootstepVFXInWorldSpace { set => footstepVFXInWorldSpace_ = value; }
        public string FootstepTrackName { set => footstepTrackName_ = value; }
        public bool FootstepVFXUseAutomaticTemplateSelectionByElement { set => footstepVFXUseAutomaticTemplateSelectionByElement_ = value; }
        public bool FootstepVFXUseAutomaticAwakenedTemplateSelection { set => footstepVFXUseAutomaticAwakenedTemplateSelection_ = value; }
        [TemplateIgnore]
        [Browsable(false)]
        [PrePool(2, 4)]
        public string UsedFootstepVFX { get => usedFootstepVFX_; private set => usedFootstepVFX_ = value; }
        private string usedFootstepVFX_;
        [VisibleIf("FootstepVFXForEachFeet")]
        public string LeftFootstepEventName { set => leftFootstepEventName = value; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public GameObject LeftFoot { set => leftFoot = value; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public string RightFootstepEventName { set => rightFootstepEventName = value; }
        [VisibleIf("FootstepVFXForEachFeet")]
        public GameObject RightFoot { set => rightFoot = value; }

        /// <summary>
        /// Footstep effects only for the main player's character (handed to ShouldPlayFootstep).
        /// </summary>
        public bool FootstepsOnPlayerOnly { set; private get; }
        /// <summary>
        /// Footstep effects also while idle (handed to ShouldPlayFootstep).
        /// </summary>
        public bool IdleFootsteps { set; private get; }
        public CharacterFXComponent.ShouldPlayFootstepDelegate ShouldPlayFootstep;

        /// <summary>
        /// Frames between two time-sliced updates of the character, as the template gives it: a
        /// footstep effect waits half of them (0: it spawns at once).
        /// </summary>
        public float SlicingInterval { get; set; }

        private float childrenScale_ = 1;
        /// <summary>
        /// Scale given to the children of each spawned footstep effect.
        /// </summary>
        public float ChildrenScale { set => childrenScale_ = value; }
        public CharacterFXComponent.ShouldEnableVFXDelegate ShouldEnableVFX;

        private bool isTargetPlayerAura_;
        /// <summary>
        /// The character's skill marker shows the targeted player's aura.
        /// </summary>
        public bool IsTargetPlayerAura { set => isTargetPlayerAura_ = value; }

        /// <summary>
        /// The animation event still handled once the character is dead (its recovery from an
        /// animated stun), as the template names it.
        /// </summary>
        public string EventNameAnimatedStunRecovery { get; set; }

        private LevelParametersComponent levelParameters;

        protected override CharacterFXComponent.FXContext Context => CharacterFXComponent.FXContext.Gameplay;

        private bool isFootstepVFXInitialized;
        private bool isDeathVFXValid_;

        /// <summary>
        /// Cancelled when the component is destroyed, so pending spawns stop.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private CancellationToken ct
        {
            get { return cancellationTokenSource.Token; }
        }

        /// <summary>
        /// True once the character is dead.
        /// </summary>
        private bool IsDead
        {
            get { CharacterComponent character = GameObject.GetComponent<CharacterComponent>(); return character != null && character.IsDead; }
        }

        protected override IEnumerable<VFXByEvent> GetVFXByEvents()
        {
            return vfxByEvents_;
        }

        /// <summary>
        /// Spawns the permanent effects not spawned yet.
        /// </summary>
        protected override Task SpawnVFXs(CancellationToken ct)
        {
            if (permanentVFXs_ != null)
                foreach (var permanentVFX in permanentVFXs_)
                    if (permanentVFX.VFXGO == null)
                        permanentVFX.Spawn(GameObject, ct);
            return Task.CompletedTask;
        }

        protected override void OnDestroy()
        {
            cancellationTokenSource.Cancel();
            base.OnDestroy();
        }

        /// <summary>
        /// The death effect's template, if any, is valid again (a new element or awakening).
        /// </summary>
        private void OnDeathVFXReset()
        {
            isDeathVFXValid_ = deathVFX_ != null;
        }

        /// <summary>
        /// Footstep effects wait for SetupVFXs again.
        /// </summary>
        private void OnFootstepVFXReset()
        {
            isFootstepVFXInitialized = false;
        }

        /// <summary>
        /// No action plays on the character: its skill manager applies no skill.
        /// </summary>
        private bool NoActionPlayed
        {
            get { return GameObject.GetComponent<CharacterComponent>()?.SkillManager?.CurrentlyApplyingSkill == null; }
        }

        private SingleFootstepVFX singleVFX_;
        private string singleVFXPath_;

        /// <summary>
        /// The one footstep effect kept for the template path: made again when the path changes.
        /// </summary>
        private SingleFootstepVFX GetSingleVFX(ref string path)
        {
            if (singleVFX_ == null || singleVFXPath_ != path)
            {
                singleVFX_ = new SingleFootstepVFX { VFXPath = path };
                singleVFXPath_ = path;
            }
            return singleVFX_;
        }

        /// <summary>
        /// The footstep template to spawn. With automatic selection, "$" becomes the element name
        /// (Element.Count maps to "Fire", as for the death effect) when selection by element is on,
        /// and the suffix "Normal" or "Awakened" goes before the extension when awakened selection
        /// is on.
        /// </summary>
        private string SelectFootstepVFX(string template, bool automaticSelection)
        {
            if (string.IsNullOrEmpty(template) || !automaticSelection)
                return template;
            if (footstepVFXUseAutomaticTemplateSelectionByElement_)
                template = template.Replace("$", element == Element.Count ? "Fire" : element.ToString());
            if (footstepVFXUseAutomaticAwakenedTemplateSelection_)
                template = System.IO.Path.ChangeExtension(template, null) + (awakened ? "Awakened" : "Normal") + System.IO.Path.GetExtension(template);
            return template;
        }

        /// <summary>
        /// A footstep effect spawned at a foot after a delay, turned independently of the foot.
        /// </summary>
        private class SingleFootstepVFX : VFX
        {
            /// <summary>
            /// After delay seconds (unless cancelled or the foot is gone), spawns the template that
            /// selectTemplate gives at the foot's position: under parent when attached, else in world
            /// space. The effect faces parent's direction (the foot's when none) turned by
            /// directionDegrees about the up axis, and its children are scaled by childrenScale.
            /// </summary>
            public async void PlayAfterWithVariableIndependentDirection(CancellationToken ct, Func<string> selectTemplate, GameObject foot, int directionDegrees, float delay, bool attached, float childrenScale, GameObject parent)
            {
                if (delay > 0)
                {
                    try
                    {
                        await Task.Delay(TimeSpan.FromSeconds(delay), ct);
                    }
                    catch (TaskCanceledException)
                    {
                        return;
                    }
                }
                if (ct.IsCancellationRequested || foot.Destroyed)
                    return;

                string template = selectTemplate();
                if (string.IsNullOrEmpty(template))
                    return;
                VFXPath = template;
                GameObject owner = attached && parent != null ? parent : foot;
                GameObject vfx = SpawnExternal(owner, false, new List<GameObject>(), Element.Count, false, null, !attached);
                if (vfx == null)
                    return;
                vfx.WorldPosition = foot.WorldPosition;
                vfx.WorldRotation = Quaternion.FromAngleAxis(Angle.FromDegrees(directionDegrees), Vector3.Up) * (parent ?? foot).WorldRotation;
                foreach (GameObject child in vfx.Children)
                    child.LocalScale = child.LocalScale * childrenScale;
            }
        }

        /// <summary>
        /// Footstep effects play once there is a footstep template.
        /// </summary>
        private void SetupVFXs()
        {
            isFootstepVFXInitialized = UsedFootstepVFX != null;
        }

        /// <summary>
        /// Spawns the death effect template (with the suffix before its extension, when given)
        /// on the character, or at its pose under the level in world space.
        /// </summary>
        private void PlayDeathVFX(CancellationToken ct, string template, string suffix, bool enabled)
        {
            if (!enabled || !isDeathVFXValid_ || string.IsNullOrEmpty(template) || ct.IsCancellationRequested)
                return;
            if (!string.IsNullOrEmpty(suffix))
                template = System.IO.Path.ChangeExtension(template, null) + suffix + System.IO.Path.GetExtension(template);
            var deathVFX = new VFX { VFXPath = template };
            deathVFX.SpawnExternal(GameObject, false, new List<GameObject>(), element, awakened, characterRole, deathVFXInWorldSpace_);
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            if (footstepVFX_ != null)
                UsedFootstepVFX = footstepVFX_;
            if (deathVFX_ != null)
                UsedDeathVFX = deathVFX_;

            isFootstepVFXInitialized = false;
        }

        // Initialization
        public override void OnStart()
        {
            isDeathVFXValid_ = true;
            base.OnStart();
            levelParameters = World.Root.GetComponent<LevelParametersComponent>(true);

            if (permanentVFXs_ != null)
            {
                foreach (var permanentVFX in permanentVFXs_)
                {
                    // Spawns when either object is missing. Both VFXGO and vfx are dereferenced
                    // without checks by the toggle methods, so they must be set before those
                    // methods are called.
                    if (permanentVFX.VFXGO == null || permanentVFX.vfx == null)
                        permanentVFX.Spawn(GameObject, this.ct);
                    permanentVFX.WasEnable = false;
                }
            }

            SkillMarkerComponent skillMarker = GameObject.GetComponent<SkillMarkerComponent>();
            if (skillMarker != null) SkillLocationTargetedCallback(skillMarker);
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Once the character is dead, every discrete animation event except the
            // stunned-recovery one is dropped before the base class handles it.
            if (this.IsDead == true && e.EventName != EventNameAnimatedStunRecovery)
                return;

            base.OnMorphemeDiscreteEvent(sender, e);

            using (new Profiler.ScopedEvent("GameplayCharacterVFXComponent.OnMorphemeDiscreteEvent"))
            {
                // Per-foot handling only takes events after the active priority-1 marker. When
                // per-foot is off, the else branch still plays event-bound VFX under the same
                // marker condition.
                if (footstepVFXForEachFeet_ == true)
                {
                    bool isFootstepEvent = false;
                    bool isLeftFootstepEvent = e.EventName == leftFootstepEventName;
                    bool isRightFootstepEvent = e.EventName == rightFootstepEventName;

                    if (isLeftFootstepEvent == true || isRightFootstepEvent == true)
                    {
                        // The character's current state is the one its state machine holds (null when none).
                        string state_name = this.GameObject.GetComponent<CharacterComponent>()?.StateMachine?.GetState()?.Name;
                        // A footstep needs a state other than Death or FallDead, no action playing
                        // and initialized footstep VFX. A null ShouldPlayFootstep counts as
                        // allowed because null != false.
                        if (state_name != "Death" && state_name != "FallDead" && this.NoActionPlayed == true && isFootstepVFXInitialized == true &&
                            ShouldPlayFootstep?.Invoke(FootstepsOnPlayerOnly, IdleFootsteps, out _) != false)
                        {
                            if (isLeftFootstepEvent == true && leftFoot != null)
                            {
                                // The delay is half the slicing interval scaled by Dt. An interval
                                // of 4 gives a delay of 2 * Dt.
                                float halfTimeSlicingInterval = SlicingInterval / 2;
                                GetSingleVFX(ref usedFootstepVFX_).PlayAfterWithVariableIndependentDirection(
                                    this.ct,
                                    () => SelectFootstepVFX(UsedFootstepVFX, true),
                                    leftFoot,
                                    0,
                                    halfTimeSlicingInterval * World.DeltaTime,
                                    !footstepVFXInWorldSpace_,
                                    childrenScale_,
                                    leftFoot.Parent
                                    );
                            }
                            if (isRightFootstepEvent == true && rightFoot != null)
                            {
                                float halfTimeSlicingInterval = SlicingInterval / 2;
                                GetSingleVFX(ref usedFootstepVFX_).PlayAfterWithVariableIndependentDirection(
                                    this.ct,
                                    () => SelectFootstepVFX(UsedFootstepVFX, true),
                                    rightFoot,
                                    0,
                                    halfTimeSlicingInterval * World.DeltaTime,
                                    !footstepVFXInWorldSpace_,
                                    childrenScale_,
                                    rightFoot.Parent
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
                                (vfxByEvent.EventName != e.EventName || vfxByEvent.PlayOnEnter))
                                continue;
                            vfxByEvent.Play(GameObject, this.ct);
                        }
                    }
                }
                else if (vfxByEvents_ != null)
                {
                    foreach (var vfxByEvent in vfxByEvents_)
                    {
                        // Footstep-bound entries never play when per-foot footsteps are off.
                        if (vfxByEvent.PlayOnFootStep == true)
                            continue;
                        // PlayOnEnter must agree with IsEventEnter: enter entries fire only on
                        // enter events, the others only on non-enter events.
                        if (vfxByEvent.EventName != e.EventName ||
                            vfxByEvent.PlayOnEnter)
                            continue;
                        vfxByEvent.Play(GameObject, this.ct);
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
                var rendererComponents = permanentVFX.VFXGO.Components.OfType<MeshRendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.Enabled = enable;
                var particlePlaneEmitters = permanentVFX.VFXGO.Components.OfType<ParticleSystemComponent>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.Enabled = enable;
                rendererComponents = permanentVFX.vfx.Components.OfType<MeshRendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.Enabled = enable;
                particlePlaneEmitters = permanentVFX.vfx.Components.OfType<ParticleSystemComponent>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.Enabled = enable;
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
                var rendererComponents = permanentVFX.VFXGO.Components.OfType<MeshRendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.Enabled = enable;
                var particlePlaneEmitters = permanentVFX.VFXGO.Components.OfType<ParticleSystemComponent>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.Enabled = enable;
                rendererComponents = permanentVFX.vfx.Components.OfType<MeshRendererComponent>();
                foreach (var rendererComponent in rendererComponents)
                    rendererComponent.Enabled = enable;
                particlePlaneEmitters = permanentVFX.vfx.Components.OfType<ParticleSystemComponent>();
                foreach (var particlePlaneEmitter in particlePlaneEmitters)
                    particlePlaneEmitter.Enabled = enable;
            }
        }

        // Play death vfx on player death and enemy death
        public void OnCharacterDeath(CharacterRole role)
        {
            // Any "$" in the template name becomes the element name, with Element.None mapped to
            // "Fire", so "Death_$" with Water gives "Death_Water". The suffix is "Normal" or
            // "Awakened", or "" when awakened selection is off. A null ShouldEnableVFX counts as
            // enabled.
            PlayDeathVFX(ct, deathVFXUseAutomaticTemplateSelectionByElement_ ? UsedDeathVFX.Replace("$", element == Element.Count ? "Fire" : element.ToString()) : UsedDeathVFX,
                deathVFXUseAutomaticAwakenedTemplateSelection_ == true ? (awakened == false ? "Normal" : "Awakened") : "", ShouldEnableVFX?.Invoke() != false);
        }

        // Manage element and awakening VFX modifications
        public void SetElementAndAwakening(Element element, bool awakened)
        {
            // This must be computed before the fields are overwritten; afterwards both comparisons
            // would always be equal.
            bool elementChanged = element != this.element || awakened != this.awakened;

            // Set the element and awakened state
            this.element = element;
            this.awakened = awakened;

            // Both resets run on every call, even when element and awakened state are unchanged.
            OnDeathVFXReset();
            OnFootstepVFXReset();

            // SetupVFXs is skipped only when nothing changed and by exists with IsSpawning true.
            if (elementChanged || (GameObject.GetComponent<CharacterAnimatorComponent>()?.isSpawning ?? false) == false)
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
