/*
 * Adds the "Line" block to "Skills/Target Selector". Only the base constructor runs, and the
 * component instance is resolved by SkillMethodBlock.Init.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Line", "Skills/Target Selector")]
    internal class LineTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineTargetSelectorMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
