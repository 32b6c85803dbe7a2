/*
 * Routed event data carrying a spawned character, fixed at construction in a read-only field.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    class CharacterSpawnedEventArgs : RoutedEventArgs
    {
        public readonly CharacterComponent Character;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterSpawnedEventArgs(CharacterComponent character)
        {
            this.Character = character;
        }
    }
}
