/*
 * The "Cooldown Modifier" block in "Skills". It is a SkillMethodBlock subclass whose constructor
 * runs the base one and adds nothing else.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace Game.SequenceBlocks
{
    [SequenceBlock("Cooldown Modifier", "Skills")]
    internal class SkillCooldownModifierMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillCooldownModifierMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
