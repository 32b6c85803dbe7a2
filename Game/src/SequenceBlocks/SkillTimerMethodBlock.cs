/*
 * Registers "Timer" under "Skills" as a SkillMethodBlock subclass whose only member is a
 * constructor that chains to the base.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace Game.SequenceBlocks
{
    [SequenceBlock("Timer", "Skills")]
    internal class SkillTimerMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillTimerMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
