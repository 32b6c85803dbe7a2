/*
 * Passes the receiver of a heal and the healed amount to skill handlers; the constructor sets both
 * once.
 */
using Ixtarex.Engine;

namespace Game
{
    public class HealDealtSkillTriggerEventArgs : SkillEventArgs
    {
        public Ixtarex.Engine.GameObject Receiver { get; private set; }
        
        public float Amount { get; private set; }
        
        public HealDealtSkillTriggerEventArgs(Ixtarex.Engine.GameObject receiver, float amount)
        {
			Receiver = receiver;
			Amount = amount;			
        }
    }
}
