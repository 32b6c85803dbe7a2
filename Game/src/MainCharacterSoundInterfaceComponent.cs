/*
 * Plays a kill sound and a death sound at the position of the character that the level's main
 * character manager follows. OnCreate finds that manager on the world root and subscribes to its
 * character-changed event. Each change moves the damage-dealt and death subscriptions from the
 * previously stored character to the newly followed one. OnDestroy unsubscribes from the manager
 * and runs the change handler once more, so the stored character's handlers are removed too. The
 * sound names come from two write-only properties, and a null or empty name plays nothing.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
    class MainCharacterSoundInterfaceComponent : SoundListenerComponent, IFastAccess
    {
        [Sound]
        public string MOBAKillSFX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mobaKillSFX = value;
            }
        }

        [Sound]
        public string MOBADeathSFX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mobaDeathSFX = value;
            }
        }

        /// <summary>
        /// Filled only through the write-only properties; a null or empty value turns that sound
        /// off.
        /// </summary>
        string mobaKillSFX;
        string mobaDeathSFX;
        /// <summary>
        /// Null when the lookup finds no manager; then no character is ever subscribed, and
        /// OnDestroy skips the unsubscribe.
        /// </summary>
        MainCharacterManagerComponent mainCharacterManager;
        /// <summary>
        /// The character whose events are subscribed right now, kept so the handlers can be removed
        /// from it later; null while none is followed.
        /// </summary>
        CharacterComponent mainCharacter;

        /// <summary>
        /// The level's main character manager tells which character's kills and death are heard.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            if (mainCharacterManager != null)
                mainCharacterManager.CharacterChangedEvent += OnMainCharacterChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            if (mainCharacterManager != null)
                mainCharacterManager.CharacterChangedEvent -= OnMainCharacterChanged;
            // Goes through the change handler, which always unsubscribes from the stored character
            // before taking the followed one from the arguments.
            OnMainCharacterChanged(this, new MainCharacterChangedEventArgs(null, mainCharacter));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
            // Old subscriptions are removed first, so a character that is no longer followed keeps
            // no handlers and sounds are not played twice.
            if (mainCharacter != null)
            {
                mainCharacter.DamageDealtEvent -= OnMainCharacterDamageDealt;
                if (mainCharacter.Health != null)
                    mainCharacter.Health.DeathEvent -= OnMainCharacterDeath;
            }
            mainCharacter = e.CharacterFollowed;
            // Health is checked because a character may lack it; such a character still plays kill
            // sounds but never the death sound.
            if (mainCharacter != null)
            {
                mainCharacter.DamageDealtEvent += OnMainCharacterDamageDealt;
                if (mainCharacter.Health != null)
                    mainCharacter.Health.DeathEvent += OnMainCharacterDeath;
            }
        }

        /// <summary>
        /// A hit of the main character that killed its receiver plays the kill sound.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainCharacterDamageDealt(object sender, DamageDealtEventArgs e)
        {
            // A hit plays the kill sound only if the receiver is dead after it, so only the final
            // blow counts and hits on living receivers play nothing.
            if (e.ReceiverCharacter != null && e.ReceiverCharacter.IsDead && !string.IsNullOrEmpty(mobaKillSFX))
                GameManager.Instance.SoundManager.Play(mobaKillSFX, mainCharacter.GameObject.WorldPosition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainCharacterDeath(object sender, DamageReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(mobaDeathSFX))
                GameManager.Instance.SoundManager.Play(mobaDeathSFX, mainCharacter.GameObject.WorldPosition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ForceUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainCharacterSoundInterfaceComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
