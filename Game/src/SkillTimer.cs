using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    internal partial class SkillTimer
    {
        partial class TimerData
        {
            /// <summary>
            /// Set by StartTimer and StopTimer.
            /// </summary>
            bool _timerStarted;
            public bool TimerStarted { get { return _timerStarted; } set { _timerStarted = value; } }

            /// <summary>
            /// Seconds left on this context.
            /// </summary>
            public float Value;

            public SkillTimer Owner;

            /// <summary>
            /// Counts a started timer down by its owner's frame time while the owner is enabled;
            /// true on the frame it reaches 0, when it also stops.
            /// </summary>
            public bool Update()
            {
                if (!_timerStarted || !Owner.Enabled)
                    return false;
                Value -= Owner.frameDelta;
                if (Value > 0)
                    return false;
                Value = 0;
                _timerStarted = false;
                return true;
            }
        }

        Time frameDelta;

        /// <summary>
        /// The context the timer runs on when none is given.
        /// </summary>
        public GameObject DefaultContext { get; private set; }

        /// <summary>
        /// Value a context starts from (ResetTime without a value uses it).
        /// </summary>
        public Time StartValue { get; set; }

        /// <summary>
        /// A disabled timer does not count down.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Seconds left on the default context.
        /// </summary>
        public float CurrentValueInSeconds { get { return timers[DefaultContext].Value; } }

        /// <summary>
        /// True while the default context runs.
        /// </summary>
        public bool TimerStarted { get { return timers[DefaultContext].TimerStarted; } }

        /// <summary>
        /// Stops every context and forgets them.
        /// </summary>
        public void Dispose()
        {
            foreach (var data in timers.Values)
                data.TimerStarted = false;
            timers.Clear();
            TimerFinishedEvent = null;
            IsDisposed = true;
        }

        /// <summary>
        /// Event for when the timer hits 0
        /// </summary>
        public event System.EventHandler<TimerFinishedEventArgs> TimerFinishedEvent;

        public string TimerName;
        /// <summary>
        /// Any stops at the first entry whose Update returns true, so later entries are not updated
        /// when this is read.
        /// </summary>
        public bool ShouldUpdate { get { return timers.Any(x => x.Value.Update()); } }

        /// <summary>
        /// True while the timer runs on at least one context (started and not stopped).
        /// </summary>
        public bool IsActive { get { return timers.Values.Any(x => x.TimerStarted); } }

        Dictionary<GameObject, TimerData> timers;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="defaultContext">Default context to run the timer on</param>
        /// <param name="startValue">Start value for the timer</param>
        public SkillTimer(GameObject defaultContext, Time startValue)
        {
            timers = new Dictionary<GameObject, TimerData>();
            DefaultContext = defaultContext;
            StartValue = startValue;
            ResetTime(defaultContext, startValue);
        }

        /// <summary>
        /// Update - to be called every OnPostUpdate
        /// </summary>
        /// <param name="dt">Delta time</param>
        public void Update(Time dt)
        {
            frameDelta = dt;
            // Where is lazy, so each entry is updated while iterating. Handlers must not add or
            // remove timers, or the dictionary enumeration throws.
            foreach (var go in timers.Where(x => x.Value.Update()).Select(x => x.Key))
                if (TimerFinishedEvent != null)
                    TimerFinishedEvent(this, new TimerFinishedEventArgs(go));
        }

        /// <summary>
        /// Start the timer
        /// </summary>
        /// <param name="context">Context to run the timer on</param>
        public void StartTimer(GameObject context)
        {
            // The context must already be a key; the dictionary indexer throws
            // KeyNotFoundException otherwise.
            timers[context].TimerStarted = true;
        }

        /// <summary>
        /// Stop the timer
        /// </summary>
        public void StopTimer(GameObject context)
        {
            timers[context].TimerStarted = false;
        }

        /// <summary>
        /// Set the timer in seconds - triggers TimerFinishedEvent on the next frame
        /// </summary>
        /// <param name="context">Context to run the timer on</param>
        public void SetTimer(float seconds, GameObject context)
        {
            timers[context].Value = seconds;
        }

        /// <summary>
        /// Add x seconds
        /// </summary>
        /// <param name="context">Context to add the time to</param>
        public void AddTime(float seconds, GameObject context)
        {
            timers[context].Value += seconds;
        }

        /// <summary>
        /// Remove x seconds - triggers TimerFinishedEvent on the next frame if reaches 0
        /// </summary>
        /// <param name="context">Context to remove the time from</param>
        public void RemoveTime(float seconds, GameObject context)
        {
            // Clamped at zero. Removing 5 seconds from 3 leaves 0, not -2.
            timers[context].Value -= seconds;
            if (timers[context].Value < 0)
                timers[context].Value = 0;
        }

        /// <summary>
        /// Reset the timer total time - can be used later with SetTimer/AddTime/RemoveTime
        /// </summary>
        /// <param name="context">Specify to reset this GameObjects uniqueID - used for local timers</param>
        public void ResetTime(GameObject context, Time startValue)
        {
            timers[context] = new TimerData { Owner = this, Value = startValue };
        }
    }
}
