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

        public MainCharacterChangedEventArgs(CharacterComponent character)
        {
            CharacterFollowed = character;
        }
    }
}
