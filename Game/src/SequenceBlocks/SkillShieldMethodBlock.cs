/*
 * Registers "Shield" under "Skills". Like its sibling skill blocks, it is a SkillMethodBlock
 * subclass with only a constructor.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Shield", "Skills")]
    internal class SkillShieldMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillShieldMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
