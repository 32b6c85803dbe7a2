using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Engine.Render;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Listed as "Line" under Skills/Target Selector. Calling base() explicitly is the same as the
    /// implicit call.
    /// </summary>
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
