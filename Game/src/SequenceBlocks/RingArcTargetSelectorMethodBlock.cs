/*
 * The "Ring Arc" selector block under "Skills/Target Selector". It is a SkillMethodBlock subclass
 * whose behavior, including the named-component lookup in Init, comes entirely from its base
 * class.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Ring Arc", "Skills/Target Selector")]
    internal class RingArcTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RingArcTargetSelectorMethodBlock()
            : base()
        {
        }

        #endregion


    }
}
