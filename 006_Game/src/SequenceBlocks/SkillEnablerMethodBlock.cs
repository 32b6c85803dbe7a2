using Ixtarex.Sequences;
using Ixtarex.Engine;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;


namespace Game.SequenceBlocks
{
    /// <summary>
    /// Registered as "Enabler" in Skills. ComponentInstanceName and UseInstanceConnection are
    /// inherited from SkillMethodBlock.
    /// </summary>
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
