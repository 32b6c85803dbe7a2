using System;
using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// The followed character is fixed when the event is raised, and handlers cannot replace it.
    /// </summary>
    public class MainCharacterChangedEventArgs : EventArgs
    {
        public readonly CharacterComponent CharacterFollowed;
        /// <summary>
        /// The character followed before the change (null when there was none).
        /// </summary>
        public readonly CharacterComponent OldCharacter;

        public MainCharacterChangedEventArgs(CharacterComponent character, CharacterComponent oldCharacter = null)
        {
            CharacterFollowed = character;
            OldCharacter = oldCharacter;
        }
    }
}
