/*
 * A revive ability that leads its character to a tombstone and revives it when the skill finishes.
 * It keeps a list of tombstones, taken from the scene on creation and kept current by the
 * tombstones' spawn and unspawn routed events. For an AI character the tombstone is chosen on the
 * character's death. For a player's character it is chosen by a targeted activation, which sends
 * the character walking there. OnFinishedSkill then revives the chosen tombstone and clears the
 * choice. The ability is interrupted when the character leaves its "Finished" state or gets a
 * "Moving" flag change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    class ReviveAbilitySkillComponent : AbilitySkillComponent
    {
        [FileNameAttribute("All", "*.tx")]
        [PrePool(1, 5)]
        public string TombstoneTemplate { private get; set; }

        /// <summary>
        /// nearestTombstone is the tombstone chosen for the next revive, and null when none is
        /// chosen.
        /// </summary>
        List<ReviveTombstoneComponent> allTombstones;
        ReviveTombstoneComponent nearestTombstone;
        MultiplayerComponent multiplayer;
        NavMeshComponent navMesh;

        [Scriptable]
        public event EventHandler<RevivedCharacterEventArgs> RevivedCharacterEvent;

        public static readonly RoutedEvent<AnyRevivedCharacterEventArgs> AnyRevivedCharacterEvent;

        protected override void OnCreate()
        {
            base.OnCreate();

            multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);
            navMesh = World.Root.GetComponent<NavMeshComponent>(true);
            // Taken once here; OnStart subscribes to each tombstone in this list, so tombstones
            // not found now enter only through TombstoneAdded.
            allTombstones = World.Root.GetComponentsInChildren<ReviveTombstoneComponent>().ToList();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Every handler added here is removed in OnStop, and the two lists must stay paired.
            CharComponent.Health.DeathEvent += CharacterDeathEvent;
            OnSkillActivationWithTarget += OnReviveActivationWithTarget;
            OnSkillFinished += OnFinishedSkill;

            CharacterComponent selfChar = CharComponent;
            selfChar.StateMachine.CurrentStateChanged += CharacterStateChanged;
            selfChar.StateFlags.StateFlagChanged += CharacterStateFlagChanged;

            int count = allTombstones.Count;
            for (int i = 0; i < count; ++i)
            {
                allTombstones[i].AddHandler(ReviveTombstoneComponent.TombstoneSpawnedEvent, this.TombstoneAdded);
                allTombstones[i].AddHandler(ReviveTombstoneComponent.TombstoneUnspawnedEvent, this.TombstoneRemoved);
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            CharComponent.Health.DeathEvent -= CharacterDeathEvent;
            OnSkillActivationWithTarget -= OnReviveActivationWithTarget;
            OnSkillFinished -= OnFinishedSkill;

            CharacterComponent selfChar = CharComponent;
            selfChar.StateMachine.CurrentStateChanged -= CharacterStateChanged;
            selfChar.StateFlags.StateFlagChanged -= CharacterStateFlagChanged;

            foreach (var te in allTombstones)
            {
                te.RemoveHandler(ReviveTombstoneComponent.TombstoneSpawnedEvent, TombstoneAdded);
                te.RemoveHandler(ReviveTombstoneComponent.TombstoneUnspawnedEvent, TombstoneRemoved);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (allTombstones != null)
            {
                allTombstones.Clear();
                allTombstones = null;
            }
        }

        #region Private

        private void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            // Picks the first revivable tombstone with the death's damage type and an
            // InflictedDamage no larger than the death's amount; a tombstone with 50 matches a
            // death of 80 of that type, but not one of 40.
            ReviveTombstoneComponent tombstone = allTombstones.
                Where(t => t.CanBeReviven == true && t.InflictedDamageType == e.DamageType && t.InflictedDamage <= e.Amount).
                FirstOrDefault();

            if (tombstone != null)
            {
                if (!IsOwned)   // If owned, done via OnReviveActivationWithtarget
                {
                    tombstone.AttachedPlayerId = Owner.Id;
                    nearestTombstone = tombstone;
                }
            }
        }

        private void OnReviveActivationWithTarget(object sender, SkillTriggerWithTargetEventArgs e)
        {
            Ixtarex.Engine.GameObject attackTarget = e.Target;
            ReviveTombstoneComponent tombstoneTarget = attackTarget == null ? null : attackTarget.GetComponent<ReviveTombstoneComponent>();

            // A target without a tombstone deselects the current choice but leaves
            // nearestTombstone set.
            if (tombstoneTarget == null)
            {
                if (nearestTombstone != null)
                    nearestTombstone.IsSelected = false;
                return;
            }

            CharacterComponent attacker = CharComponent;

            // Without a character or a nav mesh, the activation chooses nothing.
            if (attacker != null && navMesh != null)
                attacker.GoTo(tombstoneTarget.Position);
            else 
                return;

            nearestTombstone = tombstoneTarget;
            InterruptSkillAnimation(true);
        }

        private void OnFinishedSkill(object sender, SkillFinishedEventArgs e)
        {
            if (nearestTombstone != null)
            {
                // Clearing nearestTombstone after the revive keeps a later finish from reviving it
                // again; the move speed is then broadcast from the combat-level calculated stats.
                nearestTombstone.Revive(this);
                nearestTombstone.IsSelected = false;
                nearestTombstone = null;
                CharComponent.BroadcastMoveSpeed(CharComponent.Stats.CalculatedStats[(int)CalculatedStatLevel.Combat][Stats.Type.MoveSpeed]);
            }
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner)]
        private void BroadcastRevivedCharacterEvent(GameObject revivedCharacter)
        {
            if (RevivedCharacterEvent != null)
            {
                RevivedCharacterEvent(this, new RevivedCharacterEventArgs
                {
                    Voluntary = IsOwned,
                    SkillTemplate = Template,
                    Owner = Owner,
                    RevivedCharacter = revivedCharacter
                });
            }
        }

        private void CharacterStateChanged(Character.CharacterState oldState, Character.CharacterState newState)
        {
            // Leaving a state named "Finished" interrupts the ability; a null old state counts as
            // no match.
            if (oldState?.Name == "Finished")
            {
                InterruptAbility();
            }
        }
        private void CharacterStateFlagChanged(object sender, Character.CharacterState e)
        {
            if (e?.Name == "Moving")
            {
                InterruptAbility();
            }
        }

        private void TombstoneAdded(IRoutedEventNode sender, ReviveTombstoneComponent.TombstoneEventArgs e)
        {
            // Add does not check for an entry already present, and Remove takes out a single
            // occurrence.
            allTombstones.Add(e.Tombstone);
        }
        private void TombstoneRemoved(IRoutedEventNode sender, ReviveTombstoneComponent.TombstoneEventArgs e)
        {
            allTombstones.Remove(e.Tombstone);
        }

        #endregion
    }
}
