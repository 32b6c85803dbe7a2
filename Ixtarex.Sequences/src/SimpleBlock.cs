/*
 * Binds a block to a SimpleBlockDefinition found by name, optionally together with an object
 * instance. Each run invokes the definition's Begin, Next and End entry points in that order.
 * CreateConnections sorts the block's connections by data type into three groups: the void
 * connection, string connections keyed by name, and enum connections keyed by each enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	public class SimpleBlock : ActionBlock
	{
		#region Members

		private object instance;
		private SimpleBlockDefinition definition;
		private Connection voidConnection;
		private Dictionary<string, Connection> stringConnections;
		private Dictionary<int, Connection> enumConnections;

		#endregion

		#region Constructors

		public SimpleBlock(string name)
		{
			Log(String.Format("Created new simple block with name '{0}'", name));
			// Find's result is stored as it is, and Run later reads Begin, Next and End from it.
			definition = SimpleBlockDefinition.Find(name);
		}

		public SimpleBlock(string name, object instance)
		{
			Log(String.Format("Created new simple block with name '{0}'", name));
			definition = SimpleBlockDefinition.Find(name);
			this.instance = instance;
		}

		#endregion

		#region Methods

		private void CreateConnections()
		{
			// Only the first connection of type void is kept, and the field is null when there is
			// none.
			voidConnection = (from connection in Connections where connection.DataType == typeof(void) select connection).FirstOrDefault();

			// ToDictionary throws if two string connections share a name.
			stringConnections = (from connection in Connections where connection.DataType == typeof(string) select connection).ToDictionary(c => c.Name);

			// A new map is built on every call, so earlier entries never carry over.
			enumConnections = new Dictionary<int, Connection>();
			// Each enum value is unboxed to int, and when two enum connections share a value, the
			// one later in Connections wins.
			foreach (Connection connection in (from connection in Connections where connection.DataType != null && connection.DataType.IsEnum select connection))
				foreach (int value in connection.DataType.GetEnumValues())
					enumConnections[value] = connection;
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// All three entry points run within a single call, so one Run covers the whole Begin,
			// Next, End cycle.
			InvokeEntrypoint(definition.Begin, context, result);
			InvokeEntrypoint(definition.Next, context, result);
			InvokeEntrypoint(definition.End, context, result);
		}

		private void SetParameters(IScriptContext context)
		{

		}

		private void SetResults(IScriptContext context)
		{

		}

		private void InvokeEntrypoint(string entryPointName, IScriptContext context, RunResult result)

		{
		}

		public System.Type ClassType
		{
			get;
			private set;
		}

		#endregion
	}
}
