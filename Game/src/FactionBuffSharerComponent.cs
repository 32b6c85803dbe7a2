/*
 * Keeps a faction's buffs and its members' buffs in step. OnStart gives each current member the
 * faction's buffs. It then subscribes to each member's buff-added, buff-removed and death events,
 * and to the faction's buff and membership events. OnStop undoes these subscriptions. Faction
 * buffs are broadcast to every member, and a buff added or removed on a character is passed to the
 * faction. The flags sharingBuff and removingBuff let the shared handlers recognise events raised
 * by this component's own calls into the faction, so those echoes are not spread again. When a
 * member dies, it loses every buff that the faction also holds.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    internal class FactionBuffSharerComponent : Ixtarex.Engine.Component
    {
        FactionComponent faction;

        /// <summary>
        /// True while this component is itself calling AddBuff or RemBuff on the faction. Faction
        /// events raised during that call are treated as echoes, and while it is set no faction
        /// buffs are broadcast to members.
        /// </summary>
        bool sharingBuff;

        /// <summary>
        /// True only while RemBuff runs from the echo branch of OnBuffAdded. OnBuffRemoved uses it
        /// to tell that removal apart from an ordinary one.
        /// </summary>
        bool removingBuff;

        public FactionComponent Faction
        {
            get
            {
                return this.faction;
            }
            set
            {
                this.faction = value;
            }
        }

        public override void OnStart()
        {
            foreach (var character in World.Root.GetComponentsInChildren<CharacterComponent>(true))
            {
                // Membership is decided by the character's faction being this faction.
                if (character.Faction != null)
                {
                    if (character.Faction == this.faction)
                    {
                        if (!this.sharingBuff)
                        {
                            foreach (var buff in this.faction.Buffs)
                            {
                                character.Buff.BroadcastAddBuffToInstance(buff.Id, null, GameObject);
                            }
                        }

                        // Per-character handlers are removed in OnCharacterRemovedFromTheFaction.
                        // OnStop removes them from current members as well.
                        character.Buff.OnBuffAdded += this.OnBuffAdded;
                        character.Buff.OnBuffRemoved += this.OnBuffRemoved;
                        character.Health.DeathEvent += this.OnDeath;
                    }
                }
            }

            // The same OnBuffAdded and OnBuffRemoved handlers serve both faction and character
            // events. They tell the two apart by whether the sender is a FactionComponent.
            this.faction.BuffAdded += this.OnBuffAdded;
            this.faction.BuffRemoved += this.OnBuffRemoved;
            this.faction.OnCharacterAdded += this.OnCharacterAddedToTheFaction;
            this.faction.OnCharacterRemoved += this.OnCharacterRemovedFromTheFaction;
        }

        public override void OnStop()
        {
            foreach (var character in World.Root.GetComponentsInChildren<CharacterComponent>(true))
            {
                if (character.Faction == this.faction)
                {
                    // Reuses the removal handler only to detach this component's handlers from
                    // each current member; no buffs are taken away.
                    this.OnCharacterRemovedFromTheFaction(this, character);
                }
            }

            this.faction.BuffAdded -= this.OnBuffAdded;
            this.faction.BuffRemoved -= this.OnBuffRemoved;
            this.faction.OnCharacterAdded -= this.OnCharacterAddedToTheFaction;
            this.faction.OnCharacterRemoved -= this.OnCharacterRemovedFromTheFaction;
        }

        /// <summary>
        /// Runs when the faction reports a new member. The member gets the faction's current buffs
        /// unless a call from this component into the faction is in progress, and is then
        /// subscribed exactly as in OnStart.
        /// </summary>
        void OnCharacterAddedToTheFaction(object sender, CharacterComponent e)
        {
            if (!this.sharingBuff)
            {
                foreach (var buff in this.faction.Buffs)
                {
                    e.Buff.BroadcastAddBuffToInstance(buff.Id, null, GameObject);
                }
            }
            e.Buff.OnBuffAdded += this.OnBuffAdded;
            e.Buff.OnBuffRemoved += this.OnBuffRemoved;
            e.Health.DeathEvent += this.OnDeath;
        }

        void OnCharacterRemovedFromTheFaction(object sender, CharacterComponent e)
        {
            e.Buff.OnBuffAdded -= this.OnBuffAdded;
            e.Buff.OnBuffRemoved -= this.OnBuffRemoved;
            e.Health.DeathEvent -= this.OnDeath;
        }

        void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            // Any sender that is not a FactionComponent counts as a character, so a character's
            // buff component and the faction reach different branches below.
            var isFactionBuff = sender is FactionComponent;
            if (isFactionBuff && !this.sharingBuff)
            {
                // Every character whose faction is this faction gets the buff. Characters with no
                // faction are skipped before the comparison.
                foreach (var character in World.Root.GetComponentsInChildren<CharacterComponent>(true))
                {
                    if (character.Faction != null)
                    {
                        if (character.Faction == this.faction)
                        {
                            character.Buff.BroadcastAddBuffToInstance(e.Buff.Id, null, GameObject);
                        }
                    }
                }
            }
            else
            {
                if (!isFactionBuff && !this.sharingBuff)
                {
                    // While this is set, the faction's BuffAdded coming back here takes the branch
                    // that ends that buff on the faction at once instead of spreading it.
                    this.sharingBuff = true;
                    this.faction.AddBuff(e.Buff);
                    this.sharingBuff = false;
                }
                else if (isFactionBuff && this.sharingBuff)
                {
                    this.removingBuff = true;
                    this.faction.RemBuff(e.Buff);
                    this.removingBuff = false;
                }
            }
        }

        void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            var isFactionBuff = sender is FactionComponent;
            // A character's removal is mirrored on the faction unless it came through the path
            // that ends the faction's buff at once.
            if (!isFactionBuff && !this.removingBuff)
            {
                this.sharingBuff = true;
                this.faction.RemBuff(e.Buff);
                this.sharingBuff = false;
            }
            else if (isFactionBuff && this.removingBuff)
            {
                this.sharingBuff = true;
                this.faction.RemBuff(e.Buff);
                this.sharingBuff = false;
            }
        }

        void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            // The sender is cast to HealthComponent, so the death event must come from the
            // character's health component.
            var character = ((HealthComponent)sender).GameObject.GetComponent<CharacterComponent>();
            // The keys are copied into a new list first, because removing buffs during the loop
            // could change the dictionary being enumerated. Buffs that the faction does not hold
            // stay on the character.
            foreach (var buff in new List<BuffData>(character.Buff.Buffs.Keys))
            {
                if (this.faction.Buffs.Contains(buff))
                {
                    character.Buff.BroadcastRemoveBuffToInstance(buff.Id);
                }
            }
        }
    }
}
