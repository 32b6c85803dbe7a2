/*
 * Registers "Target List" under "Skills". The block is a SkillMethodBlock whose constructor calls
 * the base one and whose behavior is entirely inherited.
 */
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Target List", "Skills")]
    internal class SkillTargetListMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillTargetListMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
