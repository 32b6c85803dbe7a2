using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    class GlobalSkillTimerHolderComponent : Component
    {
        List<SkillTimer> timers;

        protected override void OnCreate()
        {
            timers = new List<SkillTimer>();
        }

        Dictionary<string, SkillTimer> namedTimers = new Dictionary<string, SkillTimer>();

        /// <summary>
        /// The level's timer of that name (made on the first ask, on that context); it is updated
        /// here from this call until it is no longer active, so a starter asks again.
        /// </summary>
        internal SkillTimer GetGlobalTimer(string name, GameObject context, Time startValue)
        {
            SkillTimer timer;
            if (!namedTimers.TryGetValue(name ?? string.Empty, out timer))
            {
                timer = new SkillTimer(context, startValue) { TimerName = name };
                namedTimers[name ?? string.Empty] = timer;
            }
            if (!timers.Contains(timer))
                timers.Add(timer);
            return timer;
        }

        public override void OnUpdate()
        {
            var deltaSeconds = World.DeltaTime;

            // Inactive timers are pruned first, so only timers still active at the start of this
            // frame are advanced.
            timers.RemoveAll(timer => !timer.IsActive);
            timers.ForEach(timer => timer.Update(deltaSeconds));
        }
    }
}
