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
