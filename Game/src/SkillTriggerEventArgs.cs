/*
 * Carries a source object and its distance to the target. With the parameterless constructor,
 * callers set both through the public setters.
 */
using Ixtarex.Engine;

namespace Game
{
    public class SkillTriggerEventArgs : SkillEventArgs
    {
        public Ixtarex.Engine.GameObject GameObject { get; set; }
        
        public float DistanceToTarget { get; set; }
        
        public SkillTriggerEventArgs() {}
        public SkillTriggerEventArgs(Ixtarex.Engine.GameObject source, float distanceToTarget)
		{
            GameObject = source;
			DistanceToTarget = distanceToTarget;
		}
    }
}
