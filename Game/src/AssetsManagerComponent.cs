using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The level's assets manager (an object named "AssetsManager"): the sequences that have
    /// active assets, set by its template.
    /// </summary>
    class AssetsManagerComponent : Component
    {
        public List<TID> ActiveSequences { get; set; } = new List<TID>();

        /// <summary>
        /// Whether the sequence has active assets.
        /// </summary>
        public bool CheckIfHasActive(TID sequence)
        {
            return ActiveSequences.Contains(sequence);
        }
    }
}
