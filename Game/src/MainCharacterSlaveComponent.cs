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
        /// The slave's role in the player's team ("HEALER" for a healer), set by its template.
        /// </summary>
        public string TeamTag { get; set; }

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

        /// <summary>
        /// The target the slave character keeps attacking (null: none), set by its controls and
        /// cleared when its AI hands it back.
        /// </summary>
        [TemplateIgnore(true)]
        public ITargetable TargetLocked { get; set; }

        /// <summary>
        /// The skill the slave character is applying, or null.
        /// </summary>
        [TemplateIgnore(true)]
        public SkillComponent SkillImCasting
        {
            get
            {
                CharacterComponent character = GameObject.GetComponent<CharacterComponent>();
                return character != null && character.SkillManager != null ? character.SkillManager.CurrentlyApplyingSkill : null;
            }
        }

        /// <summary>
        /// A place the slave character turns to (used while ForceLookAtPosition is set), and its
        /// movement input (0: it stands).
        /// </summary>
        [TemplateIgnore(true)]
        public Vector3 LookAtPosition { get; set; }
        [TemplateIgnore(true)]
        public bool ForceLookAtPosition { get; set; }
        [TemplateIgnore(true)]
        public float MovementDirection { get; set; }

        /// <summary>
        /// The slave character's skill was cancelled: it no longer keeps its locked target.
        /// </summary>
        public void OnSkillCanceled(object sender, EventArgs e)
        {
            TargetLocked = null;
        }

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
