/*
 * Routed event data carrying a dead character and the object credited with the kill. Both are
 * fixed at construction in read-only fields.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    public class CharacterDeathEventArgs : RoutedEventArgs
    {
        public readonly CharacterComponent Character;
        public readonly GameObject Killer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterDeathEventArgs(CharacterComponent character, GameObject killer)
        {
            this.Character = character;
            this.Killer = killer;
        }
    }
}
