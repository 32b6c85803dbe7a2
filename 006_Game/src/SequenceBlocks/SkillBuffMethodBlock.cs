using Ixtarex.Sequences;
using Ixtarex.Engine;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Registered as "Buff" in Skills. BuffApplierMethodBlock reuses the same name under Self
    /// Contained Zones.
    /// </summary>
    [SequenceBlock("Buff", "Skills")]
    internal class SkillBuffMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillBuffMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
