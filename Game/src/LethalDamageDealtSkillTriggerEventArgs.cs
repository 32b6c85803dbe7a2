/*
 * Carries the same details as the damage hit arguments except the amount: the receiver, the source
 * position, the main-damage flag, the damage type, the skill and the critical flag. The
 * constructor sets all six once.
 */
using Ixtarex.Engine;

namespace Game
{
    public class LethalDamageDealtSkillTriggerEventArgs : SkillEventArgs
    {
        public Ixtarex.Engine.GameObject Receiver { get; private set; }
        
        public Vector3 SourcePosition { get; private set; }
        
        /// <summary>
        /// Only code inside this assembly can read the main-damage flag.
        /// </summary>
        internal bool MainDamage { get; private set; }
        
        public Damage.Type DamageType { get; private set; }
        
        public Ixtarex.Engine.GameObject Skill { get; private set; }
        
        public bool IsCriticalHit { get; private set; }
        
        public LethalDamageDealtSkillTriggerEventArgs(Ixtarex.Engine.GameObject receiver, Vector3 sourcePosition, bool mainDamage, Damage.Type damageType, Ixtarex.Engine.GameObject skill, bool isCriticalHit)
        {
			Receiver = receiver;
			SourcePosition = sourcePosition;
			MainDamage = mainDamage;
			DamageType = damageType;
			Skill = skill;
			IsCriticalHit = isCriticalHit;			
        }
    }
}
