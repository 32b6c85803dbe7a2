/*
 * Holds the random position that a random position component's synchronized event hands to its
 * handlers.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    internal partial class SynchronizedRandomPositionEventArgs : SkillEventArgs
    {
        private Vector3 randomPosition;

        public Vector3 RandomPosition
        {
            get => randomPosition;
            set => randomPosition = value;
        }
    }
}
