using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A character's part of the faction HUD: the UI says when it is ready for the character's data
    /// and hears, through the static events, what changes in its bars.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Gameplay/Hud Faction Interface")]
    public class HudFactionInterfaceComponent : Component
    {
        /// <summary>
        /// What an endure bar update is about.
        /// </summary>
        public enum EndureBarMessages
        {
            UpdateBossHealth
        }

        /// <summary>
        /// The colour the character's HUD takes (set by the faction's HUD interface).
        /// </summary>
        public Color colourToUse;

        /// <summary>
        /// Raised when the HUD is ready to receive the character's data.
        /// </summary>
        public event EventHandler ReadyToReciveCharacterDataEvent;

        /// <summary>
        /// Raised with the character whose HUD data goes, and with each endure bar update.
        /// </summary>
        public static event Action<HudFactionInterfaceComponent, CharacterComponent> CharacterHudInfoRemoved;
        public static event Action<HudFactionInterfaceComponent, CharacterComponent, EndureBarMessages, float> EndureBarUpdated;

        /// <summary>
        /// Called by the HUD once it can show the character's data.
        /// </summary>
        public void ReadyToReciveCharacterData()
        {
            ReadyToReciveCharacterDataEvent?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveCharacterHudInfo(CharacterComponent character)
        {
            CharacterHudInfoRemoved?.Invoke(this, character);
        }

        public void UpdateEndureBar(CharacterComponent character, EndureBarMessages message, float ratio)
        {
            EndureBarUpdated?.Invoke(this, character, message, ratio);
        }
    }
}
