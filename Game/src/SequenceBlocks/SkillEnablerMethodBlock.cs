/*
 * The "Enabler" block of "Skills". Apart from its constructor, which calls the base one,
 * everything comes from SkillMethodBlock.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace Game.SequenceBlocks
{
    [SequenceBlock("Enabler", "Skills")]
    internal class SkillEnablerMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillEnablerMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
