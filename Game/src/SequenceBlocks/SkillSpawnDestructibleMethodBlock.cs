/*
 * Listed as "Destructible Spawner" in "Skills" rather than under its class name. The class adds
 * nothing to SkillMethodBlock beyond an empty constructor.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;



namespace Game.SequenceBlocks
{
    [SequenceBlock("Destructible Spawner", "Skills")]
    internal class SkillSpawnDestructibleMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillSpawnDestructibleMethodBlock()
        {
        }

        #endregion
    }
}
