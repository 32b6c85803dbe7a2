/*
 * Switches between its outputs in turn, so that after each run one output holds 1 and the others
 * hold 0. The active position advances by one per run and wraps after Count positions. Init()
 * collects the output connections, Init(context) makes position 0 active, and Run advances it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Incremental switch", "Action")]
	public class IncrementalSwitchBlock : ActionBlock
	{
		#region Members

		private int count = 1; // One should be the minimum

		#endregion

		#region Constructors

		public IncrementalSwitchBlock()
		{
		}

		#endregion

		#region Event handlers

		private void IncrementalSwitchBlock_Changed(object sender, EventArgs e)
		{
			Initialize();
		}

		protected virtual void OnCountChanged()
		{
			// The query is deferred, so Outputs is read again each time outConnections is
			// enumerated.
			outConnections = from outputs in Outputs where outputs.Count == 0 || outputs is Connection select (Connection)outputs;

			Initialize();
		}

		#endregion

		#region Methods

		public override void Init()
		{
			outConnections = from outputs in Outputs where outputs.Count == 0 || outputs is Connection select (Connection)outputs;
		}

		public override void Init(IScriptContext context)
		{
			// Position 0 is active right after Init, so with Count above 1 the first Run moves to
			// position 1.
			currentCount = 0;
			int i = 0;
			foreach (Connection outConnection in outConnections)
				outConnection.Value = (i++ == currentCount) ? 1 : 0;
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// currentCount takes count positions, from 0 to count - 1. With count 1, runs after
			// Init give 0, 0, 0, 0; with count 2 they give 1, 0, 1, 0.
			if (currentCount >= count - 1)
				currentCount = 0;
			else
				currentCount++;

			int i = 0;
			// If Count exceeds the number of outputs, the positions past the last output leave
			// every output at 0.
			foreach (Connection outConnection in outConnections)
				outConnection.Value = (i++ == currentCount) ? 1 : 0;
		}

		#endregion

		#region Properties

		[BlockProperty]
		public int Count
		{
			set
			{
				if (count != value)
				{
					count = value;
					// currentCount is not reset here, so after Count shrinks, the next run wraps
					// straight back to 0.
					OnCountChanged();
					if (CountChanged != null)
						CountChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Connections

		public event EventHandler<EventArgs> CountChanged;

		Connection inConnection;
		IEnumerable<Connection> outConnections;

		int currentCount;

		#endregion
	}
}
