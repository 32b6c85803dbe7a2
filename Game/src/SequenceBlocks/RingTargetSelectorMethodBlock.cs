/*
 * Registers the "Ring" block in "Skills/Target Selector". It defines only a constructor, so its
 * properties and its Init are those of SkillMethodBlock.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Ring", "Skills/Target Selector")]
    internal class RingTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RingTargetSelectorMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
