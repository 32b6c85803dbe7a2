/*
 * Routed event data carrying an unspawned character, fixed at construction in a read-only field.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    class CharacterUnspawnedEventArgs : RoutedEventArgs
    {
        public readonly CharacterComponent Character;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterUnspawnedEventArgs(CharacterComponent character)
        {
            this.Character = character;
        }
    }
}
