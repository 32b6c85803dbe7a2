/*
 * An info block that holds a comment text set through its Comment block property; Init does
 * nothing and the block declares no connections.
 */
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Comment", "Info")]
	public class CommentBlock : InfoBlock
	{
		#region Members

		private string comment;

		#endregion

		#region Constructors

		public CommentBlock()
		{
		}

		#endregion

		#region Methods

		public override void Init()
		{
		}

		#endregion

		#region Event handlers

		private void SectionBlock_Changed(object sender, EventArgs e)
		{
			Initialize();
		}

		#endregion

		#region Properties

		[BlockProperty]
		public string Comment
		{
			set
			{
				// Assigning the same text again changes nothing, and no event is raised in either
				// case.
				if (comment != value)
				{
					comment = value;
				}
			}
		}

		#endregion
	}
}
