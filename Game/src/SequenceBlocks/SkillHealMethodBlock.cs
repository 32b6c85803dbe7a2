/*
 * Registers "Heal" under "Skills" as a SkillMethodBlock whose only member is a constructor that
 * chains to the base.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Heal", "Skills")]
    internal class SkillHealMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillHealMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
