/*
 * The "Sequential VFX" block of "Skills". It declares only a constructor that calls the base one,
 * so its properties and Init come from SkillMethodBlock.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Sequential VFX", "Skills")]
    internal class SkillSequentialVFXMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillSequentialVFXMethodBlock()
            : base()
        {
        }

        #endregion


    }
}
