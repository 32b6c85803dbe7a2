/*
 * Carries one heal's details to event listeners: who healed, with which skill, how much and of
 * which kind. The empty constructor leaves every field at its default for the sender to fill.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    [FastAccess]
    internal class HealReceivedEventArgs : EventArgs
    {
        public float Amount;
        public GameObject Healer;
        public SkillComponent Skill;
        public Healing.Type HealType;

        public HealReceivedEventArgs() { }

        public HealReceivedEventArgs(GameObject healer, SkillComponent skill, float amount, Healing.Type healType)
        {
            Healer = healer;
            Skill = skill;
            Amount = amount;
            HealType = healType;
        }
    }
}
