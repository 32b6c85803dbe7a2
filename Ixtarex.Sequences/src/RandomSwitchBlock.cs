/*
 * On each run, picks one of its outputs at random, sets it to 1 and sets the rest to 0. When Count
 * is above 1, it never picks the output that is already active. Init() collects the output
 * connections, and Init(context) starts with the first output active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Random switch", "Action")]
	public partial class RandomSwitchBlock : ActionBlock
	{
		#region Members

		private int count = 1; // One should be the minimum
		/// <summary>
		/// Seeded from the tick count, so two blocks created at the same tick count draw the same
		/// sequence.
		/// </summary>
		private Random rand = new Random(Environment.TickCount);

		#endregion

		#region Constructors

		public RandomSwitchBlock()
		{
		}

		#endregion

		#region Event handlers

		private void RandomSwitchBlock_Changed(object sender, EventArgs e)
		{
			Initialize();
		}

		protected virtual void OnCountChanged()
		{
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
			// Only the first two outputs are set here; any further outputs keep their earlier
			// values.
			outConnections.ElementAt(0).Value = 1;
			outConnections.ElementAt(1).Value = 0;
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			int selectedIndex;
			// Draws from 0 to Count - 1 until the draw differs from the active index. With Count 2
			// and output 1 active, it keeps drawing until it gets 0. With Count 1, the first draw,
			// 0, is kept. With no active output (-1), the first draw is kept as well.
			do selectedIndex = rand.Next(0, count); while (count > 1 && selectedIndex == getActiveIndex());

			int i = 0;
			foreach (Connection outConnection in outConnections)
				outConnection.Value = (i++ == selectedIndex ? 1 : 0);
		}

		#endregion

		/// <summary>
		/// The output holding 1 (the one picked last), -1 when none does.
		/// </summary>
		private int getActiveIndex()
		{
			int i = 0;
			foreach (Connection outConnection in outConnections)
			{
				// Only a boxed int equal to 1 counts as active, so a 1 of another numeric type is
				// passed over.
				if (outConnection.Value is int && (int)outConnection.Value == 1)
					return i;
				i++;
			}
			return -1;
		}

		#region Properties

		[BlockProperty]
		public int Count
		{
			set
			{
				if (count != value)
				{
					count = value;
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

		#endregion
	}
}
