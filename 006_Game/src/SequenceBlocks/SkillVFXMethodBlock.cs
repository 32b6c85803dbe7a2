using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Render;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Registered as the single "VFX" block in Skills, separate from the "Sequential VFX" block.
    /// </summary>
    [SequenceBlock("VFX", "Skills")]
    internal class SkillVFXMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillVFXMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
