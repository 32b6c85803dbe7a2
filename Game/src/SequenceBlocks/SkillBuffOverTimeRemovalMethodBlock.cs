/*
 * Registers "Buff Over Time Removal" under "Skills". As a SkillMethodBlock, it gets the instance
 * lookup by component name and adds no members of its own.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Buff Over Time Removal", "Skills")]
    internal class SkillBuffOverTimeRemovalMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillBuffOverTimeRemovalMethodBlock()
        {
        }

        #endregion
    }
}
