using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Keeps buffs in step between a faction and its member characters. sharingBuff and
    /// removingBuff stop the faction and character handlers from re-triggering each other.
    /// </summary>
    internal class FactionBuffSharerComponent : Ixtarex.Engine.Component
    {
        FactionComponent faction;

        bool sharingBuff;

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
            foreach (var character in base.Owner.World.GetComponents<CharacterComponent>())
            {
                // Membership is decided by the "Faction" tag matching this faction.
                if (character.Owner.Tags.TryGetValue("Faction", out var factionTag))
                {
                    if ((FactionComponent)factionTag == this.faction)
                    {
                        if (!this.sharingBuff)
                        {
                            foreach (var buff in this.faction.Buffs)
                            {
                                character.AddBuff(buff, true);
                            }
                        }

                        // Per-character handlers are removed in OnCharacterRemovedFromTheFaction.
                        // OnStop removes only the faction handlers.
                        character.Buff.OnBuffAdded += this.OnBuffAdded;
                        character.Buff.OnBuffRemoved += this.OnBuffRemoved;
                        character.Health.DeathEvent += this.OnDeath;
                    }
                }
            }

            this.faction.BuffAdded += this.OnBuffAdded;
            this.faction.BuffRemoved += this.OnBuffRemoved;
            this.faction.OnCharacterAdded += this.OnCharacterAddedToTheFaction;
            this.faction.OnCharacterRemoved += this.OnCharacterRemovedFromTheFaction;
        }

        public override void OnStop()
        {
            this.faction.BuffAdded -= this.OnBuffAdded;
            this.faction.BuffRemoved -= this.OnBuffRemoved;
            this.faction.OnCharacterAdded -= this.OnCharacterAddedToTheFaction;
            this.faction.OnCharacterRemoved -= this.OnCharacterRemovedFromTheFaction;
        }

        void OnCharacterAddedToTheFaction(object sender, CharacterComponent e)
        {
            if (!this.sharingBuff)
            {
                foreach (var buff in this.faction.Buffs)
                {
                    e.AddBuff(buff, true);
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
            // The sender sets the direction. A buff added on the faction goes down to members, and
            // one added on a character goes up to the faction.
            var isFactionBuff = sender.TemplateCast<FactionComponent>() != null;
            if (isFactionBuff && !this.sharingBuff)
            {
                foreach (var character in base.Owner.World.GetComponents<CharacterComponent>())
                {
                    if (character.Owner.Tags.TryGetValue("Faction", out var factionTag))
                    {
                        if ((FactionComponent)factionTag == this.faction)
                        {
                            character.AddBuff(e.Buff);
                        }
                    }
                }
            }
            else
            {
                if (!isFactionBuff && !this.sharingBuff)
                {
                    // While this is set, the faction's BuffAdded coming back here takes the branch
                    // that sets that buff's Duration to 0 instead of spreading it.
                    this.sharingBuff = true;
                    this.faction.AddBuff(e.Buff);
                    this.sharingBuff = false;
                }
                else if (isFactionBuff && this.sharingBuff)
                {
                    this.removingBuff = true;
                    e.Buff.Duration = 0;
                    this.removingBuff = false;
                }
            }
        }

        void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            var isFactionBuff = sender.TemplateCast<FactionComponent>() != null;
            // A character's removal is mirrored on the faction unless it came through the Duration
            // = 0 path.
            if (!isFactionBuff && !this.removingBuff)
            {
                this.sharingBuff = true;
                this.faction.RemBuff(e.Buff);
                this.sharingBuff = false;
            }
            else if (isFactionBuff && this.removingBuff)
            {
                this.sharingBuff = true;
                e.Buff.Remove();
                this.sharingBuff = false;
            }
        }

        void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            // A dying member drops only the buffs it shares with the faction. The faction keeps
            // its own.
            foreach (var buff in ((CharacterComponent)sender).Buff)
            {
                if (this.faction.Buffs.Contains(buff))
                {
                    buff.Remove();
                }
            }
        }
    }
}
