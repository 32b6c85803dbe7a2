using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Engine.Render;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Listed as "Cone" under Skills/Target Selector, alongside the other shape selectors.
    /// </summary>
    [SequenceBlock("Cone", "Skills/Target Selector")]
    internal class ConeTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConeTargetSelectorMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
