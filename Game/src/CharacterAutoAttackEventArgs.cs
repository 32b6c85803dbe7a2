/*
 * Event data holding one read-only GameObject, the target given to the constructor, for handlers
 * of an auto attack event.
 */
using Ixtarex.Engine;
using System;
using System.Runtime.CompilerServices;

namespace Game
{
    class CharacterAutoAttackEventArgs : EventArgs
    {
        public readonly GameObject attackedTarget;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterAutoAttackEventArgs(GameObject target)
        {
            attackedTarget = target;
        }
    }
}
