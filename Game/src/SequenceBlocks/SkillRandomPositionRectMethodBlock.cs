/*
 * The "Random Position Rect" block in "Skills". Its empty constructor leaves it a plain
 * SkillMethodBlock with the inherited Init.
 */
using System;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace Game.SequenceBlocks
{
    [SequenceBlock("Random Position Rect", "Skills")]
    internal class SkillRandomPositionRectMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillRandomPositionRectMethodBlock()
        {
        }

        #endregion

    }
}
