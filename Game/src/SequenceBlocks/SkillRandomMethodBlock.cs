/*
 * The "Random" block of "Skills": a SkillMethodBlock subclass that adds only a constructor calling
 * the base one.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace Game.SequenceBlocks
{
    [SequenceBlock("Random", "Skills")]
    internal class SkillRandomMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillRandomMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
