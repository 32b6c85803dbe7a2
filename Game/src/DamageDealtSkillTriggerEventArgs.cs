/*
 * Carries one damage hit to skill handlers: the receiver, the amount, the source position, the
 * main-damage flag, the damage type, the dealing skill and the critical flag. The constructor
 * fills all seven values, and the private setters keep them unchanged afterwards.
 */
using Ixtarex.Engine;

namespace Game
{
    public class DamageDealtSkillTriggerEventArgs : SkillEventArgs
    {
        public Ixtarex.Engine.GameObject Receiver { get; private set; }
        
        public float Amount { get; private set; }
        
        public Vector3 SourcePosition { get; private set; }
        
        /// <summary>
        /// This flag is public here, so code outside this assembly can also read whether the hit
        /// was the main damage.
        /// </summary>
        public bool MainDamage { get; private set; }
        
        public Damage.Type DamageType { get; private set; }
        
        public Ixtarex.Engine.GameObject Skill { get; private set; }
        
        public bool IsCriticalHit { get; private set; }
        
        public DamageDealtSkillTriggerEventArgs(Ixtarex.Engine.GameObject receiver, float amount, Vector3 sourcePosition, bool mainDamage, Damage.Type damageType, Ixtarex.Engine.GameObject skill, bool isCriticalHit)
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
