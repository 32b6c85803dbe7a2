using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    internal partial class SynchronizedRandomPositionEventArgs : SkillEventArgs
    {
        public Vector3 RandomPosition
        {
            set => randomPosition = value;
        }
    }
}
