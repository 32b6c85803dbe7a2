/*
 * Wraps a SkillTimer so skill scripts can start, stop, set and adjust it and hear when it
 * finishes. OnStart picks the timer. When GlobalTimer is set and a GlobalSkillTimerHolderComponent
 * exists on the world root, the timer comes from that holder. Otherwise a new local timer is
 * created. The scriptable methods forward to that timer. OnUpdate keeps it enabled and ticks it
 * when it is local, and OnStop disposes it and drops the reference.
 */
using System;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;


namespace Game
{
    [Scriptable]
    [Component("Skills/Skill Timer", false)]
    class SkillTimerComponent : SkillEffectComponent
    {
        /// <summary>
        /// Read in OnStart to choose where the timer comes from, and in every OnUpdate to decide
        /// whether this component ticks it.
        /// </summary>
        private bool globalTimer;
        public bool GlobalTimer
        {
            set { globalTimer = value; }
        }

        /// <summary>
        /// The key handed to the holder's GetGlobalTimer, together with this object and StartValue.
        /// </summary>
        private string timerName;

        [VisibleIf("GlobalTimer")]
        public string TimerName
        {
            set { timerName = value; }
        }

        private SkillTimer timer;

        /// <summary>
        /// Copied to the timer once in OnStart. Later changes reach the timer only through
        /// SetStartValue.
        /// </summary>
        public Ixtarex.Engine.Time StartValue { private get; set; }

        [Scriptable]
        public float CurrentValueInSeconds
        {
            get { return timer.CurrentValueInSeconds; }
        }

        [Scriptable]

        public bool TimerStarted
        {
            get { return timer.TimerStarted; }
        }

        [Scriptable]
        public event EventHandler<TimerFinishedEventArgs> TimerFinishedEvent;
        
        /// <summary>
        /// A global timer is shared by name. The Scriptable calls need the timer, so they fail
        /// before OnStart or after OnStop.
        /// </summary>
        public override void OnStart()
        {
            GlobalSkillTimerHolderComponent holder = World.Root.GetComponent<GlobalSkillTimerHolderComponent>(true);
            if (globalTimer && holder != null)
                timer = holder.GetGlobalTimer(timerName, GameObject, StartValue);
            else
                timer = new SkillTimer(GameObject, StartValue);
            // The handler re-raises the timer's event with the same sender and arguments.
            timer.TimerFinishedEvent += OnTimerFinishedEvent;

            // Assigned again after the timer is obtained, so a timer handed back by the holder
            // takes this component's StartValue.
            timer.StartValue = StartValue;
            
            // Re-enabled every update, so disabling the timer elsewhere lasts at most one frame.
            UpdateEnabled();
        }

        public override void OnUpdate()
        {
            UpdateEnabled();
            // A local timer runs on its component's updates; global ones on their holder's.
            if (timer != null && !globalTimer)
                timer.Update(World.DeltaTime);
        }

        public override void OnStop()
        {
            if(timer != null)
            {
                if(!timer.IsDisposed)
                    timer.Dispose();
                // Nulled so a second OnStop does nothing.
                timer = null;
            }
        }

        [Scriptable]
        public void StartTimer(GameObject context = null)
        {
            // Each forwarding call passes the given context, or the timer's DefaultContext when it
            // is null.
            timer.StartTimer(context ?? timer.DefaultContext);
            if (globalTimer)
                World.Root.GetComponent<GlobalSkillTimerHolderComponent>(true)?.GetGlobalTimer(timerName, GameObject, StartValue);
        }

        [Scriptable]
        public void StopTimer(GameObject context = null)
        {
            timer.StopTimer(context ?? timer.DefaultContext);
        }

        [Scriptable]
        public void SetTimer(float seconds, GameObject context = null)
        {
            timer.SetTimer(seconds, context ?? timer.DefaultContext);
        }

        [Scriptable]
        public void SetStartValue(float seconds)
        {
            // Changes only the stored start value. ResetTime later passes it to the timer as the
            // value to reset to.
            timer.StartValue = seconds;
        }

        [Scriptable]
        public void AddTime(float seconds, GameObject context = null)
        {
            timer.AddTime(seconds, context ?? timer.DefaultContext);
        }

        [Scriptable]
        public void RemoveTime(float seconds, GameObject context = null)
        {
            timer.RemoveTime(seconds, context ?? timer.DefaultContext);
        }

        [Scriptable]
        public void ResetTime(GameObject context = null)
        {
            timer.ResetTime(context ?? timer.DefaultContext, timer.StartValue);
        }

        void OnTimerFinishedEvent(object sender, TimerFinishedEventArgs e)
        {
            if(TimerFinishedEvent != null)
                TimerFinishedEvent(sender, e);
        }

        private void UpdateEnabled()
        {
            if (timer != null)
            {
                timer.Enabled = true;
            }
        }
    }
    
    /// <summary>
    /// Holds the context given at construction. The setter can replace it, but nothing outside this
    /// class can read it.
    /// </summary>
    class TimerFinishedEventArgs : SkillEventArgs
    {
        public TimerFinishedEventArgs(GameObject context)
        {
            this.context = context;
        }

        GameObject context;
        public GameObject Context
        {
            set { context = value; }
        }
    }
}
