using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Render;
using System.Diagnostics.Contracts;
using Ixtarex.Logs;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Listed as "Rectangle" under Skills/Target Selector. This constructor relies on the implicit
    /// base() call.
    /// </summary>
    [SequenceBlock("Rectangle", "Skills/Target Selector")]
    internal class RectangleTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectangleTargetSelectorMethodBlock()
        {
        }

        #endregion

    }
}
