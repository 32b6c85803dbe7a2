using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// The pre-spawn path of a character, on the character or below it: the node its pre-spawn
    /// walk starts at, and the node picked among the linked ones when the walk uses a random
    /// node (BT_Action_FindNextNode reads both).
    /// </summary>
    [Scriptable]
    internal class PreSpawnComponent : Component
    {
        /// <summary>
        /// The first node of the pre-spawn walk.
        /// </summary>
        public IPreSpawnAnimationData PreSpawnAnimationEntryNode { get; set; }

        /// <summary>
        /// The node linked to the walk, used instead of the entry node for a random pick.
        /// </summary>
        public IPreSpawnAnimationData PreSpawnAnimationLinkedData { get; set; }
    }
}
