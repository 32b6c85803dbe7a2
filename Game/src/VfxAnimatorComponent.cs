/*
 * Drives an effect's embedded animator through its start, loop and end clips, then reports the end
 * and destroys the effect. OnCreate finds the nearest EmbeddedAnimatorComponent, and OnStart
 * selects the start clip, or calls TriggerStart directly when there is none. TriggerStart switches
 * to the loop clip and TriggerEnd to the end clip; both subscribe AnimatorEvent, which moves from
 * start to loop and calls Destroy once the effect is finished. Destroy raises both end events,
 * then runs DestroyDelegate, or destroys the owner when that delegate is null.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using System;

namespace Game
{
    [ComponentAttribute("Util/Vfx Animator", false)]
    [KeepInHeadlessMode(false)]
    public class VfxAnimatorComponent : Component
    {
        /// <summary>
        /// CurrentState is Start after OnCreate, WaitForLoopEnd after TriggerStart, Loop once the
        /// start clip ends, and End after TriggerEnd when an end clip exists.
        /// </summary>
        public enum State
        {
            Start,
            Loop,
            WaitForLoopEnd,
            End
        }

        EmbeddedAnimatorComponent _animator;
        bool _waitUntilLoopEnds = false;
        Action<VfxAnimatorComponent> _animationEndedEvent;
        Action _destroyDelegate;


        readonly string startClipName;
        readonly string loopClipName;
        readonly string endClipName;

        /// <summary>
        /// OnStart, TriggerEnd and AnimatorEvent read a clip index of -1 as "no such clip"; all
        /// three indices start at 0.
        /// </summary>
        int startClipIndex = 0;
        int loopClipIndex = 0;
        int endClipIndex = 0;

        State currentState;
        Action defaultDestroyDelegate;

        /// <summary>
        /// The default is captured here so that Destroy can fall back to destroying the owner
        /// whenever DestroyDelegate is null.
        /// </summary>
        public VfxAnimatorComponent()
        {
            defaultDestroyDelegate = DestroyOwner;
        }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public State CurrentState
        {
            get { return currentState; }
            private set { currentState = value; }
        }

        public EmbeddedAnimatorComponent Animator
        {
            get
            {
                return _animator;
            }
            set
            {
                _animator = value;
            }
        }

        float opacity = 1f;
        /// <summary>
        /// How visible the effect is (0: hidden, 1: fully shown); a change is notified as
        /// "Opacity" for the components that follow the effect's fading.
        /// </summary>
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public float Opacity
        {
            get { return opacity; }
            set
            {
                // Equal values return early, so "Opacity" is notified only on an actual change.
                if (opacity == value)
                    return;
                opacity = value;
                OnPropertChanged("Opacity");
            }
        }

        public bool WaitForLoopEndToSwitchToEndClip
        {
            set
            {
                _waitUntilLoopEnds = value;
            }
        }

        /// <summary>
        /// Raised with AnimationEndedEvent, when the effect's end clip is done.
        /// </summary>
        public event Action AnimatorFinishEvent;

        public event Action<VfxAnimatorComponent> AnimationEndedEvent
        {
            add
            {
                _animationEndedEvent += value;
            }
            remove
            {
                _animationEndedEvent -= value;
            }
        }

        /// <summary>
        /// Setting null, as VFXApplierComponent does before TriggerStart, makes Destroy use the
        /// owner-destroying default.
        /// </summary>
        public Action DestroyDelegate
        {
            set
            {
                _destroyDelegate = value;
            }
        }

        protected override void OnCreate()
        {
            _animator = GameObject.GetNearestComponent<EmbeddedAnimatorComponent>();

            CurrentState = State.Start;

        }

        public override void OnStart()
        {
            if (startClipIndex != -1)
            {
                _animator.CurrentClip = startClipIndex;
            }
            else if (loopClipIndex != -1)
            {
                // With no start clip, the loop clip begins immediately.
                TriggerStart();
            }

        }

        protected override void OnDestroy()
        {
            
        }

        /// <summary>
        /// Plays the effect animator's clip of that name.
        /// </summary>
        public void Play(string clipName)
        {
            _animator.CurrentClipName = clipName;
        }

        public void TriggerStart()
        {
            CurrentState = State.WaitForLoopEnd;

            
            // Removing before adding keeps a single subscription, so repeated TriggerStart or
            // TriggerEnd calls do not make AnimatorEvent run twice per clip event.
            _animator.EventHandlers -= AnimatorEvent;
            _animator.EventHandlers += AnimatorEvent;
            _animator.CurrentClip = loopClipIndex;

        }

        public void TriggerEnd()
        {
            if (endClipIndex != -1)
            {
                CurrentState = State.End;

                _animator.EventHandlers -= AnimatorEvent;
                _animator.EventHandlers += AnimatorEvent;
                _animator.CurrentClip = endClipIndex;
            }
            else
            {
                // With no end clip the animator is only disabled; Destroy is not called on this
                // path, so the end events are not raised from here.
                _animator.Enabled = false;
            }
        }

        private void AnimatorEvent(object sender, AnimatorEventArgs e)
        {
            // The finished clip is the animator's current clip.
            int beginFrame = _animator.CurrentClip;

            // After the start clip the loop clip follows. After the loop clip the effect is
            // destroyed only when there is no end clip; otherwise nothing happens until
            // TriggerEnd.
            if (beginFrame == startClipIndex)
            {
                CurrentState = State.Loop;

                if (loopClipIndex != -1)
                {
                    _animator.EventHandlers -= AnimatorEvent;
                    _animator.EventHandlers += AnimatorEvent;
                    _animator.CurrentClip = loopClipIndex;
                }
            }
            else if (beginFrame == loopClipIndex)
            {
                if (endClipIndex == -1)
                {
                    Destroy();
                }
            }

            // This check sits outside the if/else chain above, so it is evaluated even when the
            // finished clip also matched the start or loop index.
            if (beginFrame == endClipIndex)
            {
                Destroy();
            }
        }

        private void Destroy()
        {
            // Listeners run before the delegate destroys anything, so a handler such as
            // VFXApplierComponent's OnVFXStopped still receives a live instance.
            if (_animationEndedEvent != null)
            {
                _animationEndedEvent(this);
            }
            AnimatorFinishEvent?.Invoke();

            
            // The vfx might be destroyed without having been started or stopped properly!
            if (_destroyDelegate == null)
            {
                _destroyDelegate = defaultDestroyDelegate;
            }

            if (_destroyDelegate != null)
            {
                _destroyDelegate();
            }
        }

        void DestroyOwner()
        {
            GameObject.Destroy();
        }
    }
}
