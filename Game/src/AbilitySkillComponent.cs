using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game;
using System.Diagnostics;

namespace Game
{
    /// <summary>
    /// Skill that can be cut short by the owner's movement input, by another exclusive skill
    /// started on the pawn this owner is, or by damage, as the two flags below select.
    /// </summary>
    [Scriptable]
    class AbilitySkillComponent : SkillComponent
    {
        /// <summary>
        /// Reset at every start and set only by InterruptAbility, so it tells whether the latest
        /// run ended early.
        /// </summary>
        [Scriptable]
        public bool AbilityInterrupted { get; private set; }

        ///<summary>true if movement should interrupt abilities, false otherwise.</summary>
        public bool IsInterruptedByMovement { set; get; }
        ///<summary>true if damage should interrupt abilities, false otherwise.</summary>
        public bool IsInterruptedByDamage { set; get; }

        /// <summary>
        /// The object of the character that owns this ability.
        /// </summary>
        protected GameObject Owner { get { return SkillOwner; } }

        /// <summary>
        /// True when a player controls the ability's character (not the AI).
        /// </summary>
        protected bool IsOwned { get { return !IsOwnerAI; } }

        /// <summary>
        /// True when the ability's character is this program's own: every character offline, in a
        /// match the one this side owns.
        /// </summary>
        protected bool IsLocal { get { return !new Game.Util.ApplicationRole(World).IsServerOrClientMultiplayer || (CharComponent != null && CharComponent.IsOwner); } }

        public override void OnStart()
        {
            Log.Assert(!IsOwned || IsLocal);

            base.OnStart();

            CharComponent.MoveInputChangedEvent += MoveInputChanged;
        }

        public override void OnStop()
        {
            Log.Assert(!IsOwned || Owner.Destroyed || IsLocal);

            base.OnStop();
            CharComponent.MoveInputChangedEvent -= MoveInputChanged;
        }

        public override void StartSkill(int rngSeed)
        {
            // Cleared before the base start so an earlier interruption does not carry into this
            // run.
            AbilityInterrupted = false;
            base.StartSkill(rngSeed);

            if (IsInterruptedByMovement)
            {
                var lms = MultiplayerComponent.Get();
                if (lms != null)
                {
                    SkillComponent.AnySkillStartedGlobal += AnySkillStarted;
                }
            }

            if (IsInterruptedByDamage)
            {
                CharacterComponent ownerChar = CharComponent;
                ownerChar.Health.DamageReceivedEvent += CharacterDamageReceived;
            }
        }

        private void MoveInputChanged(object sender, EventArgs args)
        {
            // Movement input while the skill is not in the Started state is ignored.
            if (IsInterruptedByMovement && State == SkillState.SkillApplying)
            {
                InterruptAbility();
            }
        }

        private void AnySkillStarted(object sender, SkillComponent e)
        {
            // Only exclusive skills interrupt this ability.
            if (!e.IsExclusive)
            {
                return;
            }

            // The players are the running match's, as StartSkill found it.
            MultiplayerComponent lms = MultiplayerComponent.Get();
            List<PlayerComponent> playerList = lms.Players.ToList();

            int count = playerList.Count();
            for (int i = 0; i < count; ++i)
            {
                GameObject pawn = playerList[i].CharacterObject;

                // Interrupts only when some player's controlled pawn is this owner; the loop stops
                // at the first match.
                if (pawn == Owner)
                {
                    InterruptAbility();

                    break;
                }
            }
        }

        private void CharacterDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            InterruptAbility();
        }

        protected void InterruptAbility()
        {
            // The flag is set after ForceStopSkill returns, so anything ForceStopSkill triggers
            // synchronously still reads false.
            InterruptSkillAnimation(true);
            AbilityInterrupted = true;
        }
    }
}
