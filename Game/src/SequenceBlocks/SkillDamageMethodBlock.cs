/*
 * Registers the "Damage" block under "Skills". It inherits every property, and the component
 * lookup in Init, from SkillMethodBlock.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Damage", "Skills")]
    internal class SkillDamageMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillDamageMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
