/*
 * A block that carries a name, set through its Name block property, and has one in and one out
 * connection. Its Init does nothing and it defines no Run of its own.
 */
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Jump", null)]
	public class JumpBlock : Block
	{
		#region Members

		private string name;

		#endregion

		#region Constructors

		public JumpBlock()
		{
		}

		#endregion

		#region Event handlers

		private void JumpBlock_Changed(object sender, EventArgs e)
		{
			Initialize();
		}

		#endregion

		#region Methods

		public override void Init()
		{
		}

		#endregion

		#region Properties

		[BlockProperty]
		public string Name
		{
			set
			{
				// Assigning the same name again does nothing, and no event is raised.
				if (name != value)
				{
					name = value;
				}
			}
		}

		#endregion

		#region Connections

		public Connection InConnection
		{
			get;
			private set;
		}
		public Connection OutConnection
		{
			get;
			private set;
		}

		#endregion
	}
}
