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
        /// Stack count per spawn, keyed by CharacterSpawnInfo. Entries are dropped on unspawn and
        /// never go below 0.
        /// </summary>
        private Dictionary<CharacterSpawnInfo, int> numberOfStacks = new Dictionary<CharacterSpawnInfo, int>();
        private GameplayComponent gameplay;

        // Alpha purchase bundles may provide temporary invulnerability via a buff if a condition is satisfied. Other buffs should not resist death though (characters should die normally).
        public bool BuffsCanResistDeath
        {
            get;
            private set;
        }

        protected override void OnCreate()
        {
            // Expects a child named Gameplay that carries a GameplayComponent.
            gameplay =  CachedGameObject.FindInChildren("Gameplay").GetComponent<GameplayComponent>();
            gameplay.CharacterSpawnedEvent += CharacterSpawned;
            gameplay.CharacterUnspawnedEvent += CharacterUnspawned;
        }

        protected override void OnDestroy()
        {
            if (gameplay != null)
            {
                gameplay.CharacterSpawnedEvent -= CharacterSpawned;
                gameplay.CharacterUnspawnedEvent -= CharacterUnspawned;
            }
        }

        /// <summary>
        /// Applies the buff on newly spawned reinforcements
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private void CharacterSpawned(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            foreach (CharacterComponent character in gameplay.CurrentArenaCharacters)
            {
                if (character.GameObject == e.CharacterGameObject)
                {
                    // Only characters of the local default player get buff listeners.
                    if(GameServices.DefaultPlayerIndex == character.Player.PlayerIndex)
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
            // No player filter here; removing a handler that was never added is a no-op for C#
            // events.
            foreach (CharacterComponent character in gameplay.CurrentArenaCharacters)
            {
                if (character.GameObject == e.CharacterGameObject)
                {
                     RemoveEventListenersOnCharacter(character);
                     break;
                }
            }
        }

        private void AddEventListenersOnCharacter(CharacterComponent character)
        {
            bool characterDead = false;
            // Skips subscribing when the character already carries a buff with this BuffData.
            foreach (BuffComponent buff in character.Buff)
            {
                if (buff.BuffData == buffData)
                {
                    characterDead = true;
                    break;
                }
            }

            if (!characterDead)
            {
                character.GameObject.GetComponent<BuffControllerComponent>().BuffAddedEvent += BuffAddedOnRespawnableCharacter;
                character.GameObject.GetComponent<BuffControllerComponent>().BuffRemovedEvent += BuffRemovedOnRespawnableCharacter;
            }
        }

        private void RemoveEventListenersOnCharacter(CharacterComponent character)
        {
            character.GameObject.GetComponent<BuffControllerComponent>().BuffAddedEvent -= BuffAddedOnRespawnableCharacter;
            // The break must follow Remove, since modifying the dictionary while still enumerating
            // Keys throws.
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
            if(e.BuffData == buffData)
            {
                if (e.BuffData.BuffEffectData.CanResistDeath)
                {
                    BuffsCanResistDeath = true;

                    // This changes the shared BuffData, so only the first addition sees
                    // CanResistDeath, and later ones get DamageResistForBuffRemoval instead.
                    // BuffsCanResistDeath stays true afterwards because nothing here resets it.
                    e.BuffData.BuffEffectData.CanResistDeath = false;
                    e.BuffData.BuffEffectData.DamageResistForBuffRemoval = true;
                }

                int stacks;
                // TryGetValue leaves stacks at 0 for a new key, so the first addition stores 1.
                numberOfStacks.TryGetValue(e.Character.CharacterSpawnInfo, out stacks);
                numberOfStacks[e.Character.CharacterSpawnInfo] = stacks + 1;
                e.Character.CachedGameObject.GetComponent<BuffControllerComponent>().BuffRemovedEvent += BuffRemovedOnRespawnableCharacter;
            }
        }

        private void BuffRemovedOnRespawnableCharacter(object sender, BuffComponent.BuffEventArgs e)
        {
            if(e.BuffData == buffData)
            {
                // Decrements and clamps at 0, so 1 becomes 0 and 0 stays 0. The key must already
                // exist, or the indexer throws KeyNotFoundException.
                numberOfStacks[e.Character.CharacterSpawnInfo] = --numberOfStacks[e.Character.CharacterSpawnInfo] <= 0 ? numberOfStacks[e.Character.CharacterSpawnInfo] = 0 : numberOfStacks[e.Character.CharacterSpawnInfo];
            }
        }
    }
}
