/*
 * Registers "Random Position" under "Skills". It inherits the instance lookup and both designer
 * properties from SkillMethodBlock.
 */
using System;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace Game.SequenceBlocks
{
    [SequenceBlock("Random Position", "Skills")]
    internal class SkillRandomPositionMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillRandomPositionMethodBlock()
        {
        }

        #endregion

    }
}
