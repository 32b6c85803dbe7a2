/*
 * Fades the opacity of every impostor, sprite and material on the owning object and its
 * descendants, and can make them pulse or blink. OnStart collects those targets once and switches
 * highlighters off. FadeTo, ResetFade, Pulse and Blink only set shared progress fields. OnUpdate
 * then advances one step per frame, through PulseBlinkStep while a pulse or blink runs, else
 * through fadeToStep. fadeToStep computes the single value fade and writes it to every collected
 * target. Pulse and blink reuse fadeToStep and FadeTo, so the plain-fade fields and the pulse
 * fields form one shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Postprocess;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The target lists are null until OnStart creates them, and fadeToStep walks them, so OnStart
    /// must have run before the first fade step.
    /// </summary>
    [Component("Animation/Fade", false)]
    [KeepInHeadlessMode(false)]
    [Scriptable]
    public class FadeComponent : Component
    {
        #region Variables

        /// <summary>
        /// Filled once in OnStart, so objects or components added to the subtree later are not
        /// faded.
        /// </summary>
        private List<ImpostorComponent> fadedImpostors;
        private List<SpriteComponent> fadedSprites;
        private List<MaterialComponent> fadedMaterials;

        private List<float> fadedImpostorsOriginalOpacity;
        private List<float> fadedSpritesOriginalOpacity;
        private List<float> fadedMaterialsOriginalOpacity;
        /// <summary>
        /// Index-aligned with fadedMaterials. Entry i is the technique material i had at start, and
        /// fadeToStep chooses which property to write from it, not from the material's current
        /// technique.
        /// </summary>
        private List<string> fadedMaterialsOriginalTechnique;

        // simple fade
        public bool InFade = false;
        /// <summary>
        /// Seconds elapsed in the current plain fade or reset. Once it is above zero, GetFadeValue
        /// reports fade instead of 1.
        /// </summary>
        private float fadeProgress = 0.0f;
        private float fadeStartValue = 0.0f;
        private float fadeEndValue = 0.0f;
        /// <summary>
        /// Set by ResetFade. When that fade completes, the component removes itself from its owner
        /// instead of raising FadeEndedEvent.
        /// </summary>
        private bool isResetting = false;
        /// <summary>
        /// The opacity last computed and written to every target. Pulse ramps and GetFadeValue
        /// start from it.
        /// </summary>
        private float fade = 0.0f;
        /// <summary>
        /// Length of a plain fade. While pulsing or blinking it is also the half-period, the time
        /// between flips of isCurrentPulseHigh.
        /// </summary>
        private float fadeDuration = 0.0f;

        // pulse and blink
        public bool InPulse = false;
        /// <summary>
        /// Remaining time of a timed pulse or blink. PulseBlinkStep subtracts fadeDuration at each
        /// flip, and at zero or below the sequence stops or goes into blink-off.
        /// </summary>
        private float pulseTotalProgress = 0.0f;
        private float pulseFreqProgress = 0.0f;
        private float blinkOffProgress = 0.0f;
        /// <summary>
        /// How long a blink stays dark between cycles. Blink sets it on every call.
        /// </summary>
        private float blinkOffDuration = 0.2f;
        /// <summary>
        /// Whether the current half-period aims at full opacity rather than PulseMinValue.
        /// </summary>
        private bool isCurrentPulseHigh = false;
        /// <summary>
        /// True for Pulse, false for Blink. It decides which branch of fadeToStep a flip uses, and
        /// whether an ended sequence stops or goes dark.
        /// </summary>
        private bool isPulse = false;
        /// <summary>
        /// True during the dark pause of a blink, while PulseBlinkStep counts blinkOffProgress up
        /// to blinkOffDuration.
        /// </summary>
        private bool isInBlinkOff = false;

        // fade into the pulse and blink
        public bool PulseInFade = false;
        /// <summary>
        /// Progress of a 0.2-second ramp from pulseFadeStartValue to pulseFadeEndValue. It is used
        /// whenever a pulse or blink changes level, and PulseInFade clears when it ends.
        /// </summary>
        private float pulseFadeProgress = 0.0f;
        private float pulseFadeStartValue = 0.0f;
        private float pulseFadeEndValue = 0.0f;

        /// <summary>
        /// FadeEndedEvent fires when a plain fade completes, but not a reset. PulseBlinkEndedEvent
        /// fires from PulseBlinkStep.
        /// </summary>
        public event Action FadeEndedEvent;
        public event Action PulseBlinkEndedEvent;
        #endregion

        #region properties
        /// <summary>
        /// The low opacity a pulse or blink heads for on each low half-period.
        /// </summary>
        public float PulseMinValue { set; private get; }
        public float PulseMaxValue { set; private get; }

        /// <summary>
        /// The topmost object the component's object is under (its Root()).
        /// </summary>
        private GameObject Root
        {
            // Lets OnStart search the whole hierarchy the owner sits in, not only the owner's own
            // subtree.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GameObject.Root(); }
        }

        /// <summary>
        /// The time of the running frame in the component's world.
        /// </summary>
        private Time Time
        {
            // Its DeltaTime advances every progress counter in this component.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return World.DeltaTime; }
        }

        #endregion

        #region startup
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Created fresh on each start, so targets from an earlier start are dropped.
            fadedImpostors = new List<ImpostorComponent>();
            fadedSprites = new List<SpriteComponent>();
            fadedMaterials = new List<MaterialComponent>();

            fadedImpostorsOriginalOpacity = new List<float>();
            fadedSpritesOriginalOpacity = new List<float>();
            fadedMaterialsOriginalOpacity = new List<float>();
            fadedMaterialsOriginalTechnique = new List<string>();

            Func<Highlighter, bool> blinkOffMode = (highlighter) => highlighter.BlinkMode == Highlighter.HighlighterMode.Off;

            // need to check highlighters blink off mode and deactivate them
            foreach (Highlighter highlighter in Iterator.HierarchyTree<Highlighter>(Root).Filter(blinkOffMode))
            {
                // Highlighters in blink-off mode anywhere under the root are deactivated, and so
                // is every highlighter under the owner, whatever its mode.
                highlighter.Active = false;
            }
            foreach (Highlighter highlighter in Iterator.HierarchyTree<Highlighter>(Owner))
            {
                highlighter.Active = false;
            }

            // The impostors, sprites and materials of the object and of its subtree are faded,
            // each material by its technique.
            foreach (GameObject obj in new[] { GameObject }.Concat(GameObject.AllChildren))
            {
                // The checks run in order, so a component lands in at most one list.
                foreach (Component component in obj.Components)
                {
                    if (component is ImpostorComponent impostor)
                        fadedImpostors.Add(impostor);
                    else if (component is SpriteComponent sprite)
                        fadedSprites.Add(sprite);
                    else if (component is MaterialComponent material)
                    {
                        fadedMaterials.Add(material);
                        // Added in the same step as the material so index i matches in both lists.
                        fadedMaterialsOriginalTechnique.Add(material.Technique);
                    }
                }
            }
        }

        #endregion

        #region main
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // One step a frame: of the pulse or blink while one runs, else of the fade or reset
            // under way.
            if (InPulse)
                PulseBlinkStep();
            else if (InFade || isResetting)
                fadeToStep(false);

            // Runs after this frame's step, so the notification follows the values just written.
            // It happens only in the high half of a pulse or blink.
            if (isCurrentPulseHigh && InPulse)
            {
                // update the material fading status within the ShaderFx in case of UVAnimation (negative speed)
                UpdateMaterials();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void UpdateMaterials()
        {
            // need to reapply the material fadings every frame for the ShaderFx materials, in case a negative UV Animation has modified the percent of transparency (alpha or color)
            fadedMaterials.ForEach((material) =>
            {
                material.NotifyTransparencyChanged();
            });
        }
        #endregion

        #region computing

        /// <summary>
        /// Computes fade from either the 0.2-second pulse ramp or the plain fade over fadeDuration,
        /// ends that ramp or fade when its time is up, and then writes fade to every target.
        /// Example: a plain fade from 1 to 0 over 2 seconds, at 0.5 seconds elapsed, passes 0.5 / 2
        /// = 0.25 to EaseLinear.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fadeToStep(bool isPulse)
        {
            if (isPulse)
            {
                pulseFadeProgress += Time.DeltaTime;
                // Example: 0.1 seconds into the ramp, the parameter is 0.1 / 0.2 = 0.5. On the
                // frame that ends the ramp, the parameter can exceed 1.
                fade = Interpolator.EaseLinear(pulseFadeStartValue, pulseFadeEndValue, (pulseFadeProgress / 0.2f));

                if (pulseFadeProgress >= 0.2f)
                {
                    PulseInFade = false;
                }
            }
            else
            {
                // do not add to progress 
                if (!InPulse)
                    fadeProgress += Time.DeltaTime;

                // A zero duration, as FadeTo(opacity) and ResetFade() pass, ends the fade on its
                // first step, because fadeProgress >= 0 then holds.
                fade = Interpolator.EaseLinear(fadeStartValue, fadeEndValue, (fadeProgress / fadeDuration));

                // end of fade
                if (fadeProgress >= fadeDuration)
                {
                    if (isResetting)
                    {
                        // Called once the reset reaches its end value of 1. InFade and isResetting
                        // are left as they were, and FadeEndedEvent is not raised.
                        Owner.RemoveComponent(this);
                    }
                    else
                    {
                        InFade = false;
                        if (FadeEndedEvent != null)
                            FadeEndedEvent();
                    }
                }
            }

            // effect every graph components that can be fadeln
            foreach (ImpostorComponent impostor in fadedImpostors)
            {
                impostor.FadeValue = fade;
            }

            foreach (SpriteComponent sprite in fadedSprites)
            {
                sprite.Opacity = fade;
            }

            for (int i = 0; i < fadedMaterials.Count; i++)
            {
                var material = fadedMaterials[i];

                // Materials whose starting technique is one of these five fade through FadeState,
                // and the three basic techniques through ColorTintAlpha. All others get a white
                // ColorTint with fade as its alpha, which replaces whatever tint they had.
                if (fadedMaterialsOriginalTechnique[i] == "FadeInFx" || fadedMaterialsOriginalTechnique[i] == "MaterialFx" ||
                    fadedMaterialsOriginalTechnique[i] == "TransparentMaterialFx" || fadedMaterialsOriginalTechnique[i] == "FadeInMotionFx" ||
                    fadedMaterialsOriginalTechnique[i] == "FadeInSelfIlluminatedFx")
                {
                    material.FadeState = fade;
                }
                else if (fadedMaterialsOriginalTechnique[i] == "BasicColor" || fadedMaterialsOriginalTechnique[i] == "BasicFx" || fadedMaterialsOriginalTechnique[i] == "BasicVertexColor")
                {
                    material.ColorTintAlpha = fade;
                }
                else
                {
                    material.ColorTint = new Color(1, 1, 1, fade);
                }

            }
        }


        /// <summary>
        /// The opacity the faded objects show: the last one written, fully opaque before any fade.
        /// </summary>
        private float GetFadeValue()
        {
            // Before any fade, with every flag false and fadeProgress 0, this returns 1, so the
            // first FadeTo ramps from full opacity.
            return InFade || InPulse || fadeProgress > 0 ? fade : 1f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FadeTo(float opacity)
        {
            // Zero duration: the new opacity is written on the next update step.
            FadeTo(opacity, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FadeTo(float opacity, float duration, bool isPulse = false)
        {
            // A call while a plain fade runs is ignored. Pulse flips rely on this and only call
            // FadeTo when InFade is false.
            if (!InFade)
            {
                // While pulsing, the fade starts from the level the last pulse ramp aimed at, not
                // from the value currently shown.
                if(InPulse)
                    fadeStartValue = pulseFadeEndValue;
                else
                    fadeStartValue = GetFadeValue();
                fadeEndValue = opacity;
                fadeProgress = 0.0f;
                fadeDuration = duration;
                if(InPulse)
                {
                    // During a pulse or blink, the new target also becomes a 0.2-second ramp from
                    // the current fade, which PulseBlinkStep advances between flips.
                    PulseInFade = true;
                    pulseFadeProgress = 0.0f;
                    pulseFadeStartValue = fade;
                    pulseFadeEndValue = opacity;
                }
                InFade = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void ResetFade()
        {
            // Zero duration: the targets jump back to full opacity on the next step, and the
            // component then removes itself.
            ResetFade(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetFade(float duration)
        {
            // Does not check InFade, so it overrides a fade already under way and ramps to 1 from
            // the value now shown. OnUpdate runs it even while InFade is false.
            isResetting = true;
            fadeStartValue = GetFadeValue();
            fadeEndValue = 1;
            fadeProgress = 0.0f;
            fadeDuration = duration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Pulse(float speed, float duration = -1)
        {
            // A call while already pulsing keeps the running phase and changes only the timing.
            if(!InPulse)
            {
                pulseTotalProgress = 0.0f;
                pulseFreqProgress = 0.0f;
                blinkOffProgress = 0.0f;
                isCurrentPulseHigh = false;
                isPulse = true;
                isInBlinkOff = false;
                InPulse = true;
            }

            fadeDuration = 0.5f / speed;

            if (duration != -1)
            {
                pulseTotalProgress = 0;
                fadeDuration = duration * 0.5f;
            }
            else
                fadeDuration = 0.5f / speed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopPulse()
        {
            InFade = false;
            InPulse = false;
            isPulse = false;
            isInBlinkOff = false;
            // fade is zeroed without writing the targets, so they keep their last opacity until
            // some later fade step writes them.
            fade = 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Blink(float speed, float duration = -1, float offDuration = 0.2f)
        {
            // Unlike Pulse, it starts with a 0.2-second ramp from the current fade up to 1, and it
            // sets the dark pause length on every call.
            blinkOffDuration = offDuration;
            if (!InPulse)
            {
                pulseTotalProgress = 0.0f;
                pulseFreqProgress = 0.0f;
                blinkOffProgress = 0.0f;
                isCurrentPulseHigh = false;
                isPulse = false;
                isInBlinkOff = false;
                InPulse = true;
                PulseInFade = true;
                pulseFadeProgress = 0.0f;
                pulseFadeStartValue = fade;
                pulseFadeEndValue = 1.0f;
            }

            fadeDuration = 0.5f / speed;

            if (duration != -1)
            {
                pulseTotalProgress = 0;
                fadeDuration = duration * 0.5f;
            }
            else
                fadeDuration = 0.5f / speed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopBlink()
        {
            InFade = false;
            InPulse = false;
            isPulse = false;
            isInBlinkOff = false;
            // Unlike StopPulse, it also cancels a pulse ramp under way.
            PulseInFade = false;
            fade = 0f;
        }

        /// <summary>
        /// On each frame it either waits out the blink's dark pause or advances the half-period
        /// timer. At a flip it applies one step and aims a FadeTo at 1 or PulseMinValue. Between
        /// flips it advances the 0.2-second ramp only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PulseBlinkStep()
        {
            // Raised on every step in which pulseTotalProgress is zero or below. Pulse and Blink
            // both leave it at 0.
            if(pulseTotalProgress <= 0)
            {
                if (PulseBlinkEndedEvent != null)
                    PulseBlinkEndedEvent();
            }
            if (isInBlinkOff)
            {
                // in blink off (not pulsing)
                blinkOffProgress += Time.DeltaTime;
                // The off period uses blinkOffDuration as its length.
                if (blinkOffProgress >= blinkOffDuration)
                {
                    // The pause is over: a ramp from the current fade back up to 1 starts, and
                    // pulsing resumes on the next step.
                    blinkOffProgress = 0.0f;
                    isInBlinkOff = false;
                    InFade = false;
                    PulseInFade = true;
                    pulseFadeProgress = 0.0f;
                    pulseFadeStartValue = fade;
                    pulseFadeEndValue = 1.0f;
                }
            }
            else
            {
                pulseFreqProgress += Time.DeltaTime;

                // Example: with fadeDuration 1, the level flips once the counter reaches 1. Any
                // time beyond 1 is dropped, because the counter restarts at 0.
                if (pulseFreqProgress >= fadeDuration)
                {
                    pulseFreqProgress = 0.0f;
                    isCurrentPulseHigh = !isCurrentPulseHigh;

                    // Retargets only when InFade is false, because FadeTo ignores calls while it
                    // is true.
                    if (InFade == false)
                    {
                        if (isCurrentPulseHigh)
                        {
                            // The step runs toward the previous target before FadeTo sets the new
                            // one.
                            fadeToStep(isPulse);
                            FadeTo(1.0f, fadeDuration, true);
                        }
                        else
                        {
                            fadeToStep(isPulse);
                            FadeTo(PulseMinValue, fadeDuration, true);
                        }
                    }

                    if (pulseTotalProgress > 0)
                    {
                        pulseTotalProgress -= fadeDuration;

                        if (pulseTotalProgress <= 0)
                        {
                            if (isPulse)
                                StopPulse();
                            else
                            {
                                // here we will put the total pulse progress to max (endless)
                                pulseTotalProgress = 1.0f;
                                if (InFade)
                                {
                                    // we will wait for the next resync of InFade to be false, in order to put it off
                                    isInBlinkOff = false;
                                }
                                else
                                {
                                    // The blink goes dark: a 0.2-second ramp from the current fade
                                    // down to 0, then the pause counted above.
                                    isInBlinkOff = true;
                                    InFade = false;
                                    PulseInFade = true;
                                    pulseFadeProgress = 0.0f;
                                    pulseFadeStartValue = fade;
                                    pulseFadeEndValue = 0.0f;
                                }
                            }
                        }
                        
                    }

                }
                else
                {
                    // Between flips, only the 0.2-second ramp advances, and only while it is
                    // active.
                    if (PulseInFade)
                        fadeToStep(true);
                }
            }
        }

        #endregion

        #region Debug
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void TestFadeIn()
        {
            // A three-second fade to full opacity.
            FadeTo(1, 3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void TestFadeOut()
        {
            FadeTo(0, 3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void TestFadeMid()
        {
            FadeTo(0.5f, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void Pulse()
        {
            // Speed 0.5 gives a 1-second half-period, with no total duration.
            Pulse(0.5f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void BlinkFade()
        {
            // Duration 2 gives fadeDuration = 2 * 0.5 = 1 second, with a 0.5-second dark pause
            // between cycles.
            Blink(1, 2, 0.5f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void testSmoothReset()
        {
            // A five-second return to full opacity, after which the component removes itself.
            ResetFade(5);
        }
        #endregion
    }

}
