/*
 * The "Movement" block in the "Skills" category. Its empty constructor implicitly runs the
 * SkillMethodBlock one, from which all its behavior comes.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;



namespace Game.SequenceBlocks
{
    [SequenceBlock("Movement", "Skills")]
    internal class SkillMovementMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillMovementMethodBlock()
        {
        }

        #endregion

    }
}
