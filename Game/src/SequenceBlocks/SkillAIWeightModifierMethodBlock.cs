/*
 * Sequence block named "AI Weight Modifier" in the "Skills" category. It inherits
 * ComponentInstanceName, UseInstanceConnection and Init from SkillMethodBlock unchanged.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;



namespace Game.SequenceBlocks
{
    [SequenceBlock("AI Weight Modifier", "Skills")]
    internal class SkillAIWeightModifierMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillAIWeightModifierMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
