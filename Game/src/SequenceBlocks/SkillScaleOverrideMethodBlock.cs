/*
 * Registers "Scale Override" under "Skills" as a SkillMethodBlock whose constructor only chains to
 * the base.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Scale Override", "Skills")]
    internal class SkillScaleOverrideMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillScaleOverrideMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
