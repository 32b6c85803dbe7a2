/*
 * The "VFX" block of the "Skills" category. It inherits the component-name lookup in Init and both
 * designer properties from SkillMethodBlock.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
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
