/*
 * Runs a per-frame state machine that follows a sibling CharacterBlinkComponent's blink cycle and
 * drives a glow effect through a VfxAnimatorComponent. Timing values live in a BlinkData value
 * that is set whole or field by field through write-only properties or the fast-access token map,
 * and every deadline is measured from the blink component's StateStarted. With an embedded
 * animator on the same object, the component starts at once and plays, stops and restarts that
 * animator. Without one, it waits disabled until the VFX animator reports an animation, then
 * copies FresnelIntensity to the effect's opacity each frame. OnCreate must find the sibling
 * components before OnStart and OnUpdate use them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    internal class CharacterBlinkOverrideComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        #region FAST access related infrastructure
        /// <summary>
        /// Token indices here must match the case numbers in SetFastValue: for example, 3 maps to
        /// Duration and 5 maps to StartWithClip.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>()
            {
                { new Ixtarex.Aspects.FastTokenKey("BlinkOverride"), 0 },
                { new Ixtarex.Aspects.FastTokenKey("InitialDelay"), 1 },
                { new Ixtarex.Aspects.FastTokenKey("FadeInDuration"), 2 },
                { new Ixtarex.Aspects.FastTokenKey("Duration"), 3 },
                { new Ixtarex.Aspects.FastTokenKey("FadeOutDuration"), 4 },
                { new Ixtarex.Aspects.FastTokenKey("StartWithClip"), 5 }
            };

        /// <summary>
        /// Routes a token to its setter by casting value to that property's type, so a boxed value
        /// of another type throws InvalidCastException. Tokens outside 0 to 5 are ignored.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0: BlinkOverride     = (Game.CharacterBlinkComponent.BlinkData)value;                break;
                case 1: InitialDelay      = (Ixtarex.Engine.Time)value;                               break;
                case 2: FadeInDuration    = (Ixtarex.Engine.Time)value;                               break;
                case 3: Duration          = (Ixtarex.Engine.Time)value;                               break;
                case 4: FadeOutDuration   = (Ixtarex.Engine.Time)value;                               break;
                case 5: StartWithClip     = (System.Int32)value;                                       break;
            }
        }
        #endregion

        /// <summary>
        /// Declaration order matters: OnUpdate compares states with &lt;, so every state declared
        /// before FadeOut counts as an active phase.
        /// </summary>
        enum OverrideState
        {
            NotStarted,
            InitialDelay,
            FadeIn,
            Loop,
            FadeOut,
            Finished
        }

        CharacterBlinkComponent.BlinkData m_blinkData;
        private int m_startWithClip;
        /// <summary>
        /// Starts at Finished until OnStart or the VFX callback resets it to NotStarted.
        /// </summary>
        private OverrideState _state = OverrideState.Finished;

        public CharacterBlinkComponent.BlinkData BlinkOverride { set { m_blinkData = value; } }
        /// <summary>
        /// Each of these setters writes one field of the stored BlinkData, so set BlinkOverride
        /// first; setting it afterwards replaces the whole stored value and discards these fields.
        /// </summary>
        public Time InitialDelay { set { m_blinkData.InitialDelay = value; } }
        public Time FadeInDuration { set { m_blinkData.FadeInDuration = value; } }
        public Time Duration { set { m_blinkData.Duration = value; } }
        public Time FadeOutDuration { set { m_blinkData.FadeOutDuration = value; } }

        private bool HasEmbeddedAnimator
        {
            get
            {
                if (embeddedAnimator == null)
                {
                    return false;
                }
                return true;
            }
        }

        private Dictionary<string, int> EmbeddedAnimatorClips
        {
            get
            {
                if(embeddedAnimator == null)
                {
                    return null;
                }
                var clips = new Dictionary<string, int>();
                // Copies each clip name and its index from the animator.
                foreach (var item in embeddedAnimator.CurrentClip_Values)
                {
                    clips.Add(item.Key,item.Value);
                }
                
                // Rebuilds the dictionary from the entries sorted by clip index; the Choice
                // attribute on StartWithClip reads this property for its options.
                clips = clips.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

                return clips;
            }
        }

        [VisibleIf("HasEmbeddedAnimator")]
        [Choice("EmbeddedAnimatorClips")]
        public int StartWithClip
        {
            set
            {
                m_startWithClip = value;
                //if there is an embedded animator, set its clip
                if (embeddedAnimator != null)
                {
                    // An animator with no clips is asked to play clip 0 instead of the chosen
                    // index.
                    if(embeddedAnimator.ClipCount > 0)
                    {
                        embeddedAnimator.PlayClip(m_startWithClip);
                    }
                    else
                    {
                        embeddedAnimator.PlayClip(0);
                    }
                }
            }
        }

        public float FresnelIntensity => m_blinkData.FresnelIntensity;
        public float FresnelSharpness => m_blinkData.FresnelSharpness;

        /// <summary>
        /// Entering FadeIn shows the glow effect, FadeOut and Finished hide it.
        /// </summary>
        OverrideState state
        {
            set
            {
                _state = value;

                if (_state == OverrideState.FadeIn)
                {
                    vfxAnimator.Opacity = 1;
                }
                else if(_state == OverrideState.FadeOut)
                {
                    vfxAnimator.Opacity = 0;
                }
                else if(_state == OverrideState.Finished)
                {
                    vfxAnimator.Opacity = 0;
                }
            }
        }

        private CharacterBlinkComponent characterBlink;
        private EmbeddedAnimatorComponent embeddedAnimator;
        private VfxAnimatorComponent vfxAnimator;

        protected override void OnCreate()
        {
            // The embedded animator is optional, so a missing one is not logged; whether it exists
            // decides which path OnStart and OnUpdate take.
            this.GameObject.FindComponent<EmbeddedAnimatorComponent>(out embeddedAnimator);

            if (!this.GameObject.FindComponent<VfxAnimatorComponent>(out vfxAnimator))
            {
                Log.Warning("CharacterBlinkOverrideComponent: Blink-VfxAnimation does not exist");
            }

            if (!this.GameObject.FindComponent<CharacterBlinkComponent>(out characterBlink))
            {
                Log.Warning("CharacterBlinkOverrideComponent: CharacterBlinkComponent does not exist");
            }
        }

        public override void OnStart()
        {
            if(embeddedAnimator == null)
            {
                // OnDestroy removes this handler under the same condition.
                vfxAnimator.PropertyChanged += VfxAnimatorPropertyChanged;
                //Disable this component for now, and wait until VfxAnimatorPropertyChanged to enable it again
                this.Enabled = false;
            }
            else
            {
                // Intensity and opacity start at 0, and NotStarted lets the next OnUpdate move to
                // InitialDelay.
                m_blinkData.FresnelIntensity = 0;
                vfxAnimator.Opacity = m_blinkData.FresnelIntensity;
                this.state = OverrideState.NotStarted;
            }
        }

        public override void OnUpdate()
        {
            // With a finite Duration, the override follows the blink's reset: once the blink is
            // back at NotStarted, this component returns to NotStarted and disables itself. An
            // infinite Duration skips this check.
            if (m_blinkData.Duration != float.PositiveInfinity)
            {
                if (characterBlink.State == CharacterBlinkComponent.BlinkState.NotStarted)
                {
                    state = OverrideState.NotStarted;
                    this.Enabled = false;
                    return;
                }
            }

            // The checks below run in sequence within one call, so one frame can pass through
            // several states. For example, it can go from NotStarted to InitialDelay to FadeIn
            // when the delay has already elapsed.
            if (_state == OverrideState.NotStarted)
            {
                state = OverrideState.InitialDelay;
            }

            if (_state == OverrideState.InitialDelay)
            {
                // Example: StateStarted 10, InitialDelay 0.5 and FadeInDuration 0.25 give FadeIn
                // from 10.5 and Loop from 10.75.
                if (World.TotalTime >= characterBlink.StateStarted + m_blinkData.InitialDelay)
                {
                    // With an embedded animator, FadeIn is skipped and the state goes straight to
                    // Loop.
                    if (embeddedAnimator == null) state = OverrideState.FadeIn;
                    else state = OverrideState.Loop;
                }
            }

            if (_state == OverrideState.FadeIn)
            {
                if (World.TotalTime >= characterBlink.StateStarted + m_blinkData.InitialDelay + m_blinkData.FadeInDuration) state = OverrideState.Loop;
            }

            if (_state == OverrideState.Loop)
            {
                // Without an embedded animator, intensity stays 0 through FadeIn and becomes 1
                // only here; the opacity copy at the end of OnUpdate then shows it.
                if(embeddedAnimator == null) m_blinkData.FresnelIntensity = 1;
                if (characterBlink.State == CharacterBlinkComponent.BlinkState.FadeOut)
                {
                    if(embeddedAnimator == null) state = OverrideState.FadeOut;
                    else
                    {
                        state = OverrideState.FadeOut;
                        // Stopping here keeps the check at the end of OnUpdate from replaying the
                        // animator, because FadeOut is not below FadeOut.
                        embeddedAnimator.Stop();
                    }
                }
            }

            if (_state == OverrideState.FadeOut)
            {
                // FadeOutDuration is counted from StateStarted alone, without InitialDelay, using
                // the StateStarted value read in this frame.
                if (World.TotalTime >= characterBlink.StateStarted + m_blinkData.FadeOutDuration)
                {
                    state = OverrideState.Finished;
                    if(embeddedAnimator == null) m_blinkData.FresnelIntensity = 0;
                }
            }

            if (_state == OverrideState.Finished)
            {
                // A new blink cycle reopens InitialDelay and replays the embedded animator.
                if (characterBlink.State == CharacterBlinkComponent.BlinkState.InitialDelay)
                {
                    state = OverrideState.InitialDelay;
                    if (embeddedAnimator != null) embeddedAnimator.Play();
                }
            }

            if (embeddedAnimator == null)
            {
                // This runs every frame, so it overrides any opacity the state setter wrote
                // earlier in the same frame.
                vfxAnimator.Opacity = m_blinkData.FresnelIntensity;
            }
            else
            {
                // Replays an animator that is stopped while the state is NotStarted, InitialDelay,
                // FadeIn or Loop.
                if (embeddedAnimator.IsStopped && _state < OverrideState.FadeOut) embeddedAnimator.Play();
            }
        }

        public override void OnStop()
        {
            
        }

        protected override void OnDestroy()
        {
            // Mirrors OnStart, which subscribes only when there is no embedded animator.
            if (embeddedAnimator == null)
            {
                vfxAnimator.PropertyChanged -= VfxAnimatorPropertyChanged;
            }
        }

        void VfxAnimatorPropertyChanged(Component sender, string propertyName)
        {
            // Other properties and a null animation are ignored, and the component stays
            // disabled.
            if (propertyName != "VfxAnimationIs") return;
            if (vfxAnimator.Animator == null) return;

            // Resets in the same way as the embedded-animator branch of OnStart, so the next
            // update begins the cycle at InitialDelay.
            m_blinkData.FresnelIntensity = 0;

            this.state = OverrideState.NotStarted;

            //Enable this component now that it's set up
            this.Enabled = true;
        }
    }
}
