/*
 * Holds the details of one damage hit for skill handlers: the receiver, the amount, the source
 * position, the damage type, the dealing skill and whether the hit was critical. The constructor
 * sets each value once, and the private setters keep it fixed afterwards.
 */
using Ixtarex.Engine;

namespace Game
{
    public class CriticalDamageDealtSkillTriggerEventArgs : SkillEventArgs
    {
        public Ixtarex.Engine.GameObject Receiver { get; private set; }
        
        public float Amount { get; private set; }
        
        public Vector3 SourcePosition { get; private set; }
        
        /// <summary>
        /// Only code inside this assembly can read this flag.
        /// </summary>
        internal bool MainDamage { get; private set; }
        
        public Damage.Type DamageType { get; private set; }
        
        public Ixtarex.Engine.GameObject Skill { get; private set; }
        
        public bool IsCriticalHit { get; private set; }
        
        public CriticalDamageDealtSkillTriggerEventArgs(Ixtarex.Engine.GameObject receiver, float amount, Vector3 sourcePosition, bool mainDamage, Damage.Type damageType, Ixtarex.Engine.GameObject skill, bool isCriticalHit)
        {
			Receiver = receiver;
			Amount = amount;
			SourcePosition = sourcePosition;
			MainDamage = mainDamage;
			DamageType = damageType;
			Skill = skill;
			IsCriticalHit = isCriticalHit;			
        }
    }
}
