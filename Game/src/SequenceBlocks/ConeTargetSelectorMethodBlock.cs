/*
 * The "Cone" entry of "Skills/Target Selector". Like the other selector blocks, it is a
 * SkillMethodBlock with no members of its own beyond a constructor.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Cone", "Skills/Target Selector")]
    internal class ConeTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConeTargetSelectorMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
