using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Tells when the skill of its object has used up its charges.
    /// </summary>
    class SkillAvailabilityComponent : Component
    {
        SkillComponent skill;

        /// <summary>
        /// Raised, with the skill as sender, when the skill's charge count reaches 0.
        /// </summary>
        public event EventHandler<SkillTriggerEventArgs> ChargesEmptyEvent;

        public override void OnStart()
        {
            skill = GameObject.GetComponent<SkillComponent>();
            if (skill != null)
                skill.CurrentChargeCountChanged += OnChargeCountChanged;
        }

        public override void OnStop()
        {
            if (skill != null)
                skill.CurrentChargeCountChanged -= OnChargeCountChanged;
        }

        private void OnChargeCountChanged(object sender, EventArgs e)
        {
            if (skill.CurrentChargeCount == 0)
                ChargesEmptyEvent?.Invoke(skill, new SkillTriggerEventArgs());
        }
    }
}
