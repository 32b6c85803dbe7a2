/*
 * Registers "Camera Zoom" under "Skills" as a SkillMethodBlock with no members beyond its empty
 * constructor.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Camera Zoom", "Skills")]
    internal class SkillCameraZoomMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillCameraZoomMethodBlock()
		{
		}
		
		#endregion
    }
}
