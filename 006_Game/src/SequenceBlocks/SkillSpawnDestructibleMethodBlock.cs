using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.DeltaDNA;
using Newtonsoft.Json.Linq;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;



namespace Game.SequenceBlocks
{
    /// <summary>
    /// Shown in the Skills category as "Destructible Spawner", a display name that differs from the
    /// class name.
    /// </summary>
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
