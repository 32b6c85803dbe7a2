using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Event data from an event block: the out connection that fired, a time connection and
	/// per-connection property values, all fixed at construction.
	/// </summary>
	public class EventTriggeredEventArgs : EventArgs
	{
		Connection outConnection;
		Dictionary<Connection, object> properties;
		Connection timeConnection;

		public EventTriggeredEventArgs(Connection connection, Connection timeConnection, Dictionary<Connection, object> properties)
		{
			OutConnection = connection;
			TimeConnection = timeConnection;
			Properties = properties;
		}

		public Connection OutConnection
		{
			get;
			private set;
		}

		public Dictionary<Connection, object> Properties
		{
			get;
			private set;
		}

		public Connection TimeConnection
		{
			get;
			private set;
		}
	}
}
