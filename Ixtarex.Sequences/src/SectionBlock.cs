/*
 * An info block that holds a section title set through its Title block property. Its Init does
 * nothing, and the title can be written but has no getter.
 */
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Section", "Info")]
	public class SectionBlock : InfoBlock
	{
		#region Members

		private string title;

		#endregion

		#region Constructors

		public SectionBlock()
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
		public string Title
		{
			set
			{
				// Assigning the same title again does nothing, and no event is raised.
				if (title != value)
				{
					title = value;
				}
			}
		}

		#endregion
	}
}
