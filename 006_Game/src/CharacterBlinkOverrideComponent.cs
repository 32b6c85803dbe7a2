using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Drives a blink glow override from CharacterBlinkComponent's State and StateStarted. With an
    /// embedded animator, it plays animator clips instead of fading the fresnel glow.
    /// </summary>
    [KeepInHeadlessMode(false)]
    internal class CharacterBlinkOverrideComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        #region FAST access related infrastructure
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>()
            {
                { Ixtarex.Aspects.FastTokenKey.BlinkOverride,              (int)Ixtarex.Aspects.FastTokenKey.BlinkOverride             },
                { Ixtarex.Aspects.FastTokenKey.InitialDelay,               (int)Ixtarex.Aspects.FastTokenKey.InitialDelay              },
                { Ixtarex.Aspects.FastTokenKey.FadeInDuration,             (int)Ixtarex.Aspects.FastTokenKey.FadeInDuration            },
                { Ixtarex.Aspects.FastTokenKey.Duration,                   (int)Ixtarex.Aspects.FastTokenKey.Duration                  },
                { Ixtarex.Aspects.FastTokenKey.FadeOutDuration,            (int)Ixtarex.Aspects.FastTokenKey.FadeOutDuration           },
                { Ixtarex.Aspects.FastTokenKey.StartWithClip,              (int)Ixtarex.Aspects.FastTokenKey.StartWithClip             }
            };

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((Ixtarex.Aspects.FastTokenKey)token)
            {
                case Ixtarex.Aspects.FastTokenKey.BlinkOverride:              BlinkOverride              = (Game.CharacterBlinkComponent.BlinkData)value;                break;
                case Ixtarex.Aspects.FastTokenKey.InitialDelay:               InitialDelay               = (Ixtarex.Engine.Time)value;                               break;
                case Ixtarex.Aspects.FastTokenKey.FadeInDuration:             FadeInDuration             = (Ixtarex.Engine.Time)value;                               break;
                case Ixtarex.Aspects.FastTokenKey.Duration:                   Duration                   = (Ixtarex.Engine.Time)value;                               break;
                case Ixtarex.Aspects.FastTokenKey.FadeOutDuration:            FadeOutDuration            = (Ixtarex.Engine.Time)value;                               break;
                case Ixtarex.Aspects.FastTokenKey.StartWithClip:              StartWithClip              = (System.Int32)value;                                       break;
            }
        }
        #endregion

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
        /// Starting as Finished means nothing advances until OnStart or VfxAnimatorPropertyChanged
        /// sets NotStarted, or until the blink enters InitialDelay.
        /// </summary>
        private OverrideState _state = OverrideState.Finished;

        public CharacterBlinkComponent.BlinkData BlinkOverride { set { m_blinkData = value; } }
        /// <summary>
        /// These setters write into m_blinkData, so assigning BlinkOverride afterwards replaces
        /// whatever they wrote.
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
                foreach (var item in embeddedAnimator.Clips)
                {
                    // A duplicate clip name makes Add throw.
                    clips.Add(item.name,item.GetHashCode());
                }
                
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
                    // With no clips, clip 0 is played whatever value was chosen.
                    if(embeddedAnimator.Clips.Count > 0)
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
        /// Entering FadeIn or FadeOut starts a linear fresnel ramp timed by
        /// characterBlink.DisappearData, not by m_blinkData. Finished drops the glow to 0 within
        /// 0.01 s.
        /// </summary>
        OverrideState state
        {
            set
            {
                _state = value;

                if (_state == OverrideState.FadeIn)
                {
                    vfxAnimator.Find(ParticleGroup.BLINK_FRESNEL).SetIntensity(1, (float)characterBlink.DisappearData.FadeInDuration, typeof(CurveLinear), LoopMode.NoLoop);
                }
                else if(_state == OverrideState.FadeOut)
                {
                    vfxAnimator.Find(ParticleGroup.BLINK_FRESNEL).SetIntensity(0, (float)characterBlink.DisappearData.FadeOutDuration, typeof(CurveLinear), LoopMode.NoLoop);
                }
                else if(_state == OverrideState.Finished)
                {
                    vfxAnimator.Find(ParticleGroup.BLINK_FRESNEL).SetIntensity(0, 0.01f, typeof(CurveLinear), LoopMode.NoLoop);
                }
            }
        }

        private CharacterBlinkComponent characterBlink;
        private EmbeddedAnimatorComponent embeddedAnimator;
        private VfxAnimatorComponent vfxAnimator;

        protected override void OnCreate()
        {
            this.FindComponent<EmbeddedAnimatorComponent>(out embeddedAnimator);

            if (!this.FindComponent<VfxAnimatorComponent>(out vfxAnimator))
            {
                Log.Warning("CharacterBlinkOverrideComponent: Blink-VfxAnimation does not exist");
            }

            if (!this.FindComponent<CharacterBlinkComponent>(out characterBlink))
            {
                Log.Warning("CharacterBlinkOverrideComponent: CharacterBlinkComponent does not exist");
            }
        }

        public override void OnStart()
        {
            // Without an animator, the override waits for a resolvable vfx asset. The handler is
            // removed in OnDestroy under the same condition.
            if(embeddedAnimator == null)
            {
                vfxAnimator.PropertyChanged += VfxAnimatorPropertyChanged;
                //Disable this component for now, and wait until VfxAnimatorPropertyChanged to enable it again
                this.Enabled = false;
            }
            else
            {
                m_blinkData.FresnelIntensity = 0;
                vfxAnimator.Find(ParticleGroup.BLINK_FRESNEL).SetIntensity(m_blinkData.FresnelIntensity, 0.01f, null, LoopMode.NoLoop);
                this.state = OverrideState.NotStarted;
            }
        }

        public override void OnUpdate()
        {
            // With an infinite Duration, the override keeps running even while the blink is
            // NotStarted.
            if (m_blinkData.Duration != float.PositiveInfinity)
            {
                if (characterBlink.State == CharacterBlinkComponent.BlinkState.NotStarted)
                {
                    state = OverrideState.NotStarted;
                    // Once disabled here, only an outside change to Enabled resumes updates.
                    this.Enabled = false;
                    return;
                }
            }

            // The checks below run in sequence, so several transitions can happen in one update.
            if (_state == OverrideState.NotStarted)
            {
                state = OverrideState.InitialDelay;
            }

            if (_state == OverrideState.InitialDelay)
            {
                // Times count from characterBlink.StateStarted. For example, with StateStarted 2
                // s, InitialDelay 0.5 s and FadeInDuration 0.3 s, the fade-in begins at 2.5 s and
                // Loop at 2.8 s.
                if (World.TotalTime >= characterBlink.StateStarted + m_blinkData.InitialDelay)
                {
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
                if(embeddedAnimator == null) m_blinkData.FresnelIntensity = 1;
                if (characterBlink.State == CharacterBlinkComponent.BlinkState.FadeOut)
                {
                    if(embeddedAnimator == null) state = OverrideState.FadeOut;
                    else
                    {
                        state = OverrideState.FadeOut;
                        embeddedAnimator.Stop();
                    }
                }
            }

            if (_state == OverrideState.FadeOut)
            {
                // Fade-out is measured from StateStarted alone, with no InitialDelay offset.
                if (World.TotalTime >= characterBlink.StateStarted + m_blinkData.FadeOutDuration)
                {
                    state = OverrideState.Finished;
                    if(embeddedAnimator == null) m_blinkData.FresnelIntensity = 0;
                }
            }

            if (_state == OverrideState.Finished)
            {
                if (characterBlink.State == CharacterBlinkComponent.BlinkState.InitialDelay)
                {
                    state = OverrideState.InitialDelay;
                    // The animation restarts each time the blink re-enters InitialDelay.
                    if (embeddedAnimator != null) embeddedAnimator.Play();
                }
            }

            if (embeddedAnimator == null)
            {
                // On the fresnel path, the stored intensity is pushed again every update.
                vfxAnimator.Find(ParticleGroup.BLINK_FRESNEL).SetIntensity(m_blinkData.FresnelIntensity, 0.01f, null, LoopMode.NoLoop);
            }
            else
            {
                // This relies on enum order: a stopped animator is restarted only in states
                // declared before FadeOut.
                if (embeddedAnimator.IsStopped && _state < OverrideState.FadeOut) embeddedAnimator.Play();
            }
        }

        public override void OnStop()
        {
            
        }

        /// <summary>
        /// This unsubscribes only under the same condition that subscribed in OnStart.
        /// </summary>
        protected override void OnDestroy()
        {
            if (embeddedAnimator == null)
            {
                vfxAnimator.PropertyChanged -= VfxAnimatorPropertyChanged;
            }
        }

        void VfxAnimatorPropertyChanged(Component sender, string propertyName)
        {
            // Other properties, a null animation and an unresolved asset are ignored, and the
            // component stays disabled.
            if (propertyName != "VfxAnimationIs") return;
            if (vfxAnimator.VfxAnimationIs == null) return;
            var vfxAsset = AssetRef<VfxAsset>.Resolve(vfxAnimator.VfxAnimationIs.uri);
            if (vfxAsset == null) return;

            m_blinkData.FresnelIntensity = 0;

            this.state = OverrideState.NotStarted;

            //Enable this component now that it's set up
            this.Enabled = true;
        }
    }
}
