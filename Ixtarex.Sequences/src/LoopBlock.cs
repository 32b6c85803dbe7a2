/*
 * Drives a loop by counting passes through the block and keeps the count in the index connection
 * itself. Each run either signals another pass or ends the loop and resets the count.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Sequences;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Loop", "Action")]
	class LoopBlock : ActionBlock
	{
		#region Members

		Connection inConnection;
		Connection outConnection;
		Connection loopConnection;
		Connection indexConnection;

		SequenceProperty<int> numberOfLoops;

		#endregion

		#region Constructors

		public LoopBlock()
		{
		}

		#endregion

		#region Methods

		public override void Init(IScriptContext context)
		{
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// Example with numberOfLoops 3, so numberToLoop is 2: the first two runs set loop true
			// with index 1 and then 2. The third run sets loop false and index 0.
			int numberToLoop = numberOfLoops.Evaluate() - 1;

			// A null index marks the first run, which starts the count at 0.
			if ( indexConnection.Value == null )
			{
				loopConnection.Value = false;
				indexConnection.Value = 0;
			}

			if ( (int)indexConnection.Value < numberToLoop )
			{
                // The event fires before loopConnection is set true, and it carries an empty value
                // map.
                if( EventTriggered != null )
                    EventTriggered(this, new EventTriggeredEventArgs(loopConnection, null, new Dictionary<Connection, object>()));

				loopConnection.Value = true;
				indexConnection.Value = (int)indexConnection.Value + 1;
			}
			else
			{
				loopConnection.Value = false;
				indexConnection.Value = 0;
			}
		}

		#endregion

		#region Events

		public event EventTriggeredEventHandler EventTriggered;

		#endregion

	}
}
