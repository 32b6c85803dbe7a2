/*
 * An event block listed as "Skill Event" under "Skills". Setting ComponentInstanceName wraps the
 * name in an InstanceField and passes it on to the base class's SenderInstanceName. It does this
 * through a setter-only property of the same name that hides the base member.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
	[SequenceBlock("Skill Event", "Skills")]
	internal class SkillEventBlock : EventBlock
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillEventBlock()
		{
		}

		#region Block Fields

		#region Block Properties

        [BlockProperty]
        public string ComponentInstanceName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SenderInstanceName = new InstanceField(value); }
        }
		#endregion

		#region Output Fields
		

		protected InstanceField SenderInstanceName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { base.SenderInstanceName = value; }
		}
		#endregion
		#endregion
	}
}
