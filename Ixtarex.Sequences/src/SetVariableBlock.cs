/*
 * Writes the Value input into a context variable whose name arrives on the Variable input. Init
 * builds the control and data ports that Run later reads, so Init must run first.
 */
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Set variable", "Action")]
	public class SetVariableBlock : ActionBlock
	{
		#region Constructors
		public SetVariableBlock()
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Assigns every connection property; until it runs they are null and Run would fail on
		/// VariableConnection.
		/// </summary>
		public override void Init()
		{
			InConnection = AddControlPort(ControlType.In, new Connection("In"));
			OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
			VariableConnection = AddDataPort(SequencePropertyType.Input, new Connection("Variable"));
			ValueConnection = AddDataPort(SequencePropertyType.Input, new Connection("Value"));
		}

		/// <summary>
		/// No per-context state; the variable is written only when Run fires.
		/// </summary>
		public override void Init(IScriptContext context)
		{
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// A variable name that is not a string, including null, means nothing is set. The
			// value itself may be null.
			if (VariableConnection.Value is string)
				context.SetVariable((string)VariableConnection.Value, ValueConnection.Value);
		}

		#endregion

		#region Connections

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		public Connection ValueConnection { get; private set; }
		public Connection VariableConnection { get; private set; }

		#endregion
	}
}
