using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Engine.Render;
using Ixtarex.Logs;
using Game.Blackboards;
using Game.CommandSignalSystem;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Skill;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Registered as the "Camera Zoom" block in the Skills category. Its targeting properties come
    /// from SkillMethodBlock.
    /// </summary>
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
