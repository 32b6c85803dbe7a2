/*
 * Sequence block listed as "Buff" under "Self Contained Zones". It shares its name with
 * SkillBuffMethodBlock but sits in a different category, and it adds nothing to SkillMethodBlock.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Buff", "Self Contained Zones")]
    internal class BuffApplierMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BuffApplierMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
