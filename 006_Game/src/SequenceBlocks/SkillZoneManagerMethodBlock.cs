using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.Math;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Registered as "Zone Manager" in Skills. Calling base() explicitly is equivalent to omitting
    /// it.
    /// </summary>
    [SequenceBlock("Zone Manager", "Skills")]
    internal class SkillZoneManagerMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillZoneManagerMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
