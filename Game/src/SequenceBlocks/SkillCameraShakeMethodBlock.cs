/*
 * The "Camera Shake" block in "Skills". It declares only an empty constructor, and the implicit
 * base call sets it up as a SkillMethodBlock.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Camera Shake", "Skills")]
    internal class SkillCameraShakeMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillCameraShakeMethodBlock()
        {
        }

        #endregion
    }
}
