/*
 * The "Buff" block of the "Skills" category: a plain SkillMethodBlock subclass whose only member
 * is a constructor that calls the base one.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Buff", "Skills")]
    internal class SkillBuffMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillBuffMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
