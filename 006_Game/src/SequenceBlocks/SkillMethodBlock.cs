using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
	/// <summary>
	/// Base class for the skill blocks here, and also registered itself as the generic "Skill
	/// Method" block.
	/// </summary>
	[SequenceBlock("Skill Method", "Skills")]
	internal class SkillMethodBlock : MethodBlock
	{

        #region Constructors and Block SetUp
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillMethodBlock()
            : base()
        {

        }

        #endregion

		#region Block Properties
        /// <summary>
        /// ComponentInstanceName and UseInstanceConnection are write-only through this type, so
        /// even subclasses cannot read them through these accessors.
        /// </summary>
        [BlockProperty]
        public string ComponentInstanceName 
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { } 
		}
        [BlockProperty]
        public bool UseInstanceConnection 
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { } 
		}
		#endregion

		#region Block Output Fields
        /// <summary>
        /// This output is protected, so only this class and its subclasses can set it.
        /// </summary>
        protected InstanceField InstanceName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        #endregion
	}
}
