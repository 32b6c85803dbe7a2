/*
 * Counts how many times one configured buff, buffData, is applied to each spawned character of the
 * player's faction, keyed by spawn info. World spawn and unspawn events drive it. On spawn, buff
 * add and remove handlers are attached to the matching character unless it already carries the
 * buff. On unspawn, the add handler is detached and that character's stack count is dropped. The
 * buff handlers move the count up and down, and move a ResistDeath flag on the buff over to
 * BuffsCanResistDeath.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// PermanentBuffManagerComponent is used to keep track of permanent buffs and apply them as well to reinforcements
    /// after a respawn
    /// </summary>
    [Component("Skill/Permanent Buff Manager")]
    class PermanentBuffManagerComponent : Component
    {
        /// <summary>
        /// The one buff this manager counts; the handlers compare each added or removed buff
        /// against it with ==.
        /// </summary>
        private BuffData buffData;

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public BuffData BuffData
        {
            set
            {
                buffData = value;
            }
        }

        /// <summary>
        /// Stack count of buffData per character spawn info; an entry starts at 1 on the first
        /// matching addition and is kept at 0 or above.
        /// </summary>
        private Dictionary<CharacterSpawnInfo, int> numberOfStacks = new Dictionary<CharacterSpawnInfo, int>();
        /// <summary>
        /// Only tested against null in OnDestroy, to decide whether the world handlers are removed.
        /// </summary>
        private GameplayComponent gameplay;

        // Alpha purchase bundles may provide temporary invulnerability via a buff if a condition is satisfied. Other buffs should not resist death though (characters should die normally).
        public bool BuffsCanResistDeath
        {
            // Set only by BuffAddedOnRespawnableCharacter and not reset anywhere in this class.
            get;
            private set;
        }

        protected override void OnCreate()
        {
            gameplay =  GameObject.Find("Gameplay").GetComponent<GameplayComponent>();
            World.AddHandler(CharacterComponent.CharacterSpawnedEvent, CharacterSpawned);
            World.AddHandler(CharacterComponent.CharacterUnspawnedEvent, CharacterUnspawned);
        }

        protected override void OnDestroy()
        {
            if (gameplay != null)
            {
                // Removal is skipped when gameplay is null, so in that case the handlers stay
                // registered.
                World.RemoveHandler(CharacterComponent.CharacterSpawnedEvent, CharacterSpawned);
                World.RemoveHandler(CharacterComponent.CharacterUnspawnedEvent, CharacterUnspawned);
            }
        }

        /// <summary>
        /// Applies the buff on newly spawned reinforcements
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private void CharacterSpawned(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            // Finds the spawned character's component among all characters under the world root,
            // inactive ones included, by matching GameObject. Only player-faction characters get
            // listeners, and the loop stops at the first match.
            foreach (CharacterComponent character in World.Root.GetComponentsInChildren<CharacterComponent>(true))
            {
                if (character.GameObject == e.Character.GameObject)
                {
                    if(MainCharacterManagerComponent.Instance != null && character.Faction == MainCharacterManagerComponent.Instance.playerFaction)
                    {
                        AddEventListenersOnCharacter(character);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Stops tracking the buff when a character is unspawned.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private void CharacterUnspawned(IRoutedEventNode sender, CharacterUnspawnedEventArgs e)
        {
            foreach (CharacterComponent character in World.Root.GetComponentsInChildren<CharacterComponent>(true))
            {
                if (character.GameObject == e.Character.GameObject)
                {
                     RemoveEventListenersOnCharacter(character);
                     break;
                }
            }
        }

        private void AddEventListenersOnCharacter(CharacterComponent character)
        {
            // Set when the character already has buffData among its buffs; in that case no
            // handlers are attached.
            bool characterDead = false;
            foreach (BuffData buff in character.Buff.Buffs.Keys)
            {
                if (buff == buffData)
                {
                    characterDead = true;
                    break;
                }
            }

            if (!characterDead)
            {
                character.Buff.OnBuffAdded += BuffAddedOnRespawnableCharacter;
                character.Buff.OnBuffRemoved += BuffRemovedOnRespawnableCharacter;
            }
        }

        private void RemoveEventListenersOnCharacter(CharacterComponent character)
        {
            character.Buff.OnBuffAdded -= BuffAddedOnRespawnableCharacter;
            // The loop stops right after Remove, so enumeration never continues over the changed
            // dictionary and only the first entry for this character is dropped.
            foreach (CharacterSpawnInfo characterSpawninfo in numberOfStacks.Keys)
            {
                if (character.GameObject == characterSpawninfo.Character.GameObject)
                {
                    numberOfStacks.Remove(characterSpawninfo);
                    break;
                }
            }
        }

        private void BuffAddedOnRespawnableCharacter(object sender, BuffComponent.BuffEventArgs e)
        {
            if(e.Buff == buffData)
            {
                // ResistDeath is switched off and replaced by DamageResistForBuffRemoval, and
                // BuffsCanResistDeath records that it was seen. This changes the buff object
                // itself, so later additions of that same object arrive with ResistDeath already
                // false.
                if (e.Buff.ResistDeath)
                {
                    BuffsCanResistDeath = true;

                    e.Buff.ResistDeath = false;
                    e.Buff.DamageResistForBuffRemoval = true;
                }

                int stacks;
                // TryGetValue leaves stacks at 0 for a new spawn info, so the first addition
                // stores 1 and the next stores 2.
                numberOfStacks.TryGetValue(e.Character.SpawnInfo, out stacks);
                numberOfStacks[e.Character.SpawnInfo] = stacks + 1;
                e.Character.Buff.OnBuffRemoved += BuffRemovedOnRespawnableCharacter;
            }
        }

        private void BuffRemovedOnRespawnableCharacter(object sender, BuffComponent.BuffEventArgs e)
        {
            if(e.Buff == buffData)
            {
                // Decrements the count and stores 0 if the result is 0 or below: 2 becomes 1, 1
                // becomes 0, and 0 stays 0. The indexer throws KeyNotFoundException if this spawn
                // info was never counted.
                numberOfStacks[e.Character.SpawnInfo] = --numberOfStacks[e.Character.SpawnInfo] <= 0 ? numberOfStacks[e.Character.SpawnInfo] = 0 : numberOfStacks[e.Character.SpawnInfo];
            }
        }
    }
}
