using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// Creates a link between a character and its slavetalent. Useful to set the appropriate mapping.
    /// </summary>
    internal class MainCharacterSlaveComponent : Component
    {
        /// <summary>
        /// The Character property has its own hidden backing store, separate from this field, so
        /// writing one does not update the other.
        /// </summary>
        private CharacterComponent character;
        private bool isSlave;
        private List<SkillComponent.SkillHudPositionId> slaveSkills;

        /// <summary>
        /// The character attacked to the slave.
        /// </summary>
        [TemplateIgnore(true)]
        public CharacterComponent Character { get; private set; }

        /// <summary>
        /// true is assigned to a skill, false if this is an override
        /// </summary>
        [TemplateIgnore(true)]
        public bool IsSlave
        {
            set { isSlave = value; }
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later edits to that list show through
        /// here.
        /// </summary>
        public List<SkillComponent.SkillHudPositionId> SlaveSkills
        {
            set { slaveSkills = value; }
        }

        private MainCharacterManagerComponent mainCharacterManager;

        protected override void OnCreate() { }

        /// <summary>
        /// Handlers still attached to the character keep this component reachable after destroy and
        /// keep being called.
        /// </summary>
        protected override void OnDestroy() { }

        /// <summary>
        /// Triggered when character has been revived.
        /// </summary>
        /// <param name="sender">Unusable.</param>
        /// <param name="e">Unusable.</param>
        private void CharacterReviveEvent(object sender, EventArgs e) {

        }

        /// <summary>
        /// Triggered when character has died.
        /// </summary>
        /// <param name="sender">Unusable.</param>
        /// <param name="e">Unusable.</param>
        private void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
        {
        }
    }
}
