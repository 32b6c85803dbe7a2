/*
 * The "Character Monitor" block of the "Skills" category. All its properties and its Init come
 * from SkillMethodBlock.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Character Monitor", "Skills")]
    internal class SkillCharacterMonitorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillCharacterMonitorMethodBlock()
        {
        }

        #endregion
    }
}
