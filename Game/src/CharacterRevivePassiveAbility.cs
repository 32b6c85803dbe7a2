/*
 * Relays its object's character's ReviveEvent as OnCharacterRevive, subscribing on start and
 * unsubscribing on stop.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Tells when its object's character is revived.
    /// </summary>
    [Component("Character/Revive Passive Ability", false)]
    class CharacterRevivePassiveAbility : Component
    {
        CharacterComponent character;

        public event EventHandler OnCharacterRevive;

        public override void OnStart()
        {
            // Looked up once at start: with no character here, the event is never raised.
            character = GameObject.GetComponent<CharacterComponent>();
            if (character != null)
                character.ReviveEvent += CharacterRevived;
        }

        public override void OnStop()
        {
            if (character != null)
                character.ReviveEvent -= CharacterRevived;
        }

        void CharacterRevived(object sender, EventArgs e)
        {
            // Passes the original event arguments through, with this component as sender.
            OnCharacterRevive?.Invoke(this, e);
        }
    }
}
