/*
 * Registers "Visibility Revealer" under "Skills". It is a SkillMethodBlock with only an empty
 * constructor, so its target component comes from the inherited Init.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Visibility Revealer", "Skills")]
    internal class SkillVisibilityRevealerMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillVisibilityRevealerMethodBlock()
        {
        }
        #endregion

    }
}
