/*
 * The "Time Warp" block in "Skills". Its empty constructor implicitly runs the SkillMethodBlock
 * one, and it declares no other members.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Time Warp", "Skills")]
    internal class SkillTimeWarpMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillTimeWarpMethodBlock()
        {
        }

        #endregion
    }
}
